/*
 * Abstract base for a transport that stores connection settings (auth mechanisms, an underlying
 * Channel, authentication and encryption flags, client certificates, a validation callback) and
 * routes readiness and closing to the Engine a subclass provides. Subclasses supply the
 * synchronous connect and the Begin/End asynchronous connect.
 */
using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

internal abstract class SecureTransportBase
{
	/// <summary>
	/// Defaults to 100000; the Timeout setter keeps it non-negative, but direct writes to this
	/// field skip that check.
	/// </summary>
	internal int timeout = 100000;

	internal AuthMechanism[] segments;

	internal Channel baseChannel;

	internal bool isAuthenticated;

	internal bool isEncrypted;

	internal X509CertificateCollection clientCertificates;

	internal RemoteCertificateValidationCallback certificateValidationCallback;

	internal SecureTransportBase()
	{
	}

	internal SecureTransportBase( AuthMechanism[] mechanisms )
	{
		this.segments = mechanisms;
	}

	internal virtual Channel BaseChannel
	{
		get
		{
			return this.baseChannel;
		}
		set
		{
			this.baseChannel = value;
		}
	}

	internal virtual bool IsAuthenticated
	{
		get
		{
			return this.isAuthenticated;
		}
		set
		{
			this.isAuthenticated = value;
		}
	}

	internal virtual bool IsEngineReady()
	{
		// Ready means the engine is writing; a null engine reports false.
		if ( this.Engine != null )
		{
			return this.Engine.IsWriting;
		}
		return false;
	}

	internal abstract NetworkRequest Engine { get; }

	internal virtual int Timeout
	{
		get
		{
			return this.timeout;
		}
		set
		{
			// Zero is accepted; only negative values throw.
			if ( value < 0 )
			{
				throw new ArgumentOutOfRangeException( "value" );
			}
			this.timeout = value;
		}
	}

	internal virtual bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
		set
		{
			this.isEncrypted = value;
		}
	}

	internal virtual X509CertificateCollection ClientCertificates
	{
		get
		{
			// Created lazily, so the getter never returns null and callers can add certificates to
			// it.
			if ( this.clientCertificates == null )
			{
				this.clientCertificates = new X509CertificateCollection();
			}
			return this.clientCertificates;
		}
	}

	internal virtual void Close()
	{
		if ( this.Engine != null )
		{
			this.Engine.Close();
		}
	}

	internal virtual void Shutdown()
	{
		if ( this.Engine != null )
		{
			// Unlike Close, this calls the engine's CloseCore; both do nothing without an engine.
			this.Engine.CloseCore();
		}
	}

	internal abstract void Connect( string host, int port );

	internal abstract IAsyncResult BeginConnect( string host, int port, AuthContext context, AsyncCallback callback, object state );

	internal abstract void EndConnect( IAsyncResult result );
}
