/*
 * Sends mail by forwarding every call and property to one MailTransport, which each constructor
 * creates. A connection protocol is stored as two transport flags. Ssl sets EnableSsl and StartTls
 * = SecurityMode.True. StartTls sets EnableSsl and StartTls = SecurityMode.False. None sets
 * neither flag in the constructors. The ConnectionProtocols getter reads those flags back into the
 * enum. The Begin/End pairs run the transport's send on a delegate through BeginInvoke. Each End
 * method must receive the IAsyncResult returned by its matching Begin method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using RenvoNex.IMap;

namespace RenvoNex.Smtp
{
	/// <summary>
	/// Represents the simple mail transfer protocol (SMTP) instance that is used to send e-mail.
	/// </summary>
	public class SmtpClient
	{
		private MailTransport m_smtpClient;

		#region Constrcutors

		public SmtpClient()
		{
			m_smtpClient = new MailTransport();
		}

		public SmtpClient(String host)
		{
			m_smtpClient = new MailTransport(host);
		}

		public SmtpClient(String host, int port)
		{
			m_smtpClient = new MailTransport(host, port);
		}

		public SmtpClient(String host, String userName, String password, RenvoNex.IMap.ConnectionProtocols connectionProtocols)
		{
			// The same flag mapping recurs in each protocol-taking constructor and in the
			// ConnectionProtocols setter; changing one without the others makes the getter report
			// a different protocol.
			switch (connectionProtocols)
			{
				case RenvoNex.IMap.ConnectionProtocols.Ssl:
					m_smtpClient = new MailTransport(host, userName, password);
					m_smtpClient.EnableSsl = true;
					m_smtpClient.StartTls = SecurityMode.True;
					break;

				case RenvoNex.IMap.ConnectionProtocols.StartTls:
					m_smtpClient = new MailTransport(host, userName, password);
					m_smtpClient.EnableSsl = true;
					m_smtpClient.StartTls = SecurityMode.False;
					break;

				case RenvoNex.IMap.ConnectionProtocols.None:
					m_smtpClient = new MailTransport(host, userName, password);
					break;
			}
		}

		public SmtpClient(String host, int port, String userName, String password, RenvoNex.IMap.ConnectionProtocols connectionProtocols)
		{
			switch (connectionProtocols)
			{
				case RenvoNex.IMap.ConnectionProtocols.Ssl:
					m_smtpClient = new MailTransport(host, port, userName, password);
					m_smtpClient.EnableSsl = true;
					m_smtpClient.StartTls = SecurityMode.True;
					break;

				case RenvoNex.IMap.ConnectionProtocols.StartTls:
					m_smtpClient = new MailTransport(host, port, userName, password);
					m_smtpClient.EnableSsl = true;
					m_smtpClient.StartTls = SecurityMode.False;
					break;
				
				case RenvoNex.IMap.ConnectionProtocols.None:
					m_smtpClient = new MailTransport(host, port, userName, password);
					break;
			}
		}

		public SmtpClient(String host, UInt16 port, Boolean useXAuth, String userName, String password)
		{
            // No protocol flags are set here, so the transport keeps whatever defaults it starts
            // with.
            m_smtpClient = new MailTransport(host, port, userName, password, useXAuth);
		}

        public SmtpClient(String host, UInt16 port, Boolean useXAuth, String userName, String password, RenvoNex.IMap.ConnectionProtocols connectionProtocols)
        {
            switch (connectionProtocols)
            {
                case RenvoNex.IMap.ConnectionProtocols.Ssl:
                    m_smtpClient = new MailTransport(host, port, userName, password, useXAuth);
                    m_smtpClient.EnableSsl = true;
                    m_smtpClient.StartTls = SecurityMode.True;
                    break;

                case RenvoNex.IMap.ConnectionProtocols.StartTls:
                    m_smtpClient = new MailTransport(host, port, userName, password, useXAuth);
                    m_smtpClient.EnableSsl = true;
                    m_smtpClient.StartTls = SecurityMode.False;
                    break;
				
				case RenvoNex.IMap.ConnectionProtocols.None:
                    m_smtpClient = new MailTransport(host, port, userName, password, useXAuth);
					break;
            }
        }

		#endregion

		#region Methods

		protected delegate void SendOneDelegate(MailMessage messageImpl);
		public virtual System.IAsyncResult BeginSendOne(MailMessage message,
			System.AsyncCallback callback)
		{
			if (message == null) throw new ArgumentNullException("message");
			SendOneDelegate startDelegate = new SendOneDelegate(m_smtpClient.SendOne);
			// The delegate runs the transport's SendOne on a thread-pool thread. This client is
			// passed as the async state object.
			return startDelegate.BeginInvoke(message, callback, this);
		}

		protected delegate void SendSomeDelegate(List<MailMessage> messages);
		public virtual System.IAsyncResult BeginSendSome(List<MailMessage> messages,
			System.AsyncCallback callback)
		{
			if (messages == null) throw new ArgumentNullException("messages");
			SendSomeDelegate startDelegate = new SendSomeDelegate(m_smtpClient.SendSome);
			return startDelegate.BeginInvoke(messages, callback, this);
		}

		public virtual void EndSendOne(System.IAsyncResult asyncResult)
		{
			if (asyncResult == null) throw new ArgumentNullException("asyncResult");
			// The cast succeeds only for the IAsyncResult made by delegate BeginInvoke. EndInvoke
			// blocks until the send finishes and rethrows any exception it raised.
			System.Runtime.Remoting.Messaging.AsyncResult res = (System.Runtime.Remoting.Messaging.AsyncResult)asyncResult;
			SendOneDelegate d = (SendOneDelegate)res.AsyncDelegate;
			d.EndInvoke(asyncResult);
		}

		public virtual void EndSendSome(System.IAsyncResult asyncResult)
		{
			if (asyncResult == null) throw new ArgumentNullException("asyncResult");
			System.Runtime.Remoting.Messaging.AsyncResult res = (System.Runtime.Remoting.Messaging.AsyncResult)asyncResult;
			SendSomeDelegate d = (SendSomeDelegate)res.AsyncDelegate;
			d.EndInvoke(asyncResult);

		}

		public virtual void SendOne(MailMessage message)
		{
			if (message == null) throw new ArgumentNullException("message");
			// The transport receives the object returned by GetCore, not the public MailMessage.
			m_smtpClient.SendOne(message.GetCore());
		}

		public virtual void SendOne(String addressFrom, String addressTo, String messageSubject,
			String messageText)
		{
			// The four strings go straight to the transport without any checks here.
			m_smtpClient.SendOne(addressFrom, addressTo, messageSubject, messageText);
		}

		public virtual void SendSome(List<MailMessage> messages)
		{

			if (messages == null) throw new ArgumentNullException("messages");
			// Each message is converted with GetCore into one LockedCollection, which is handed to
			// the transport as a single batch.
			LockedCollection msgList = new LockedCollection();
			foreach (MailMessage msgg in messages)
				msgList.Add(msgg.GetCore());
			m_smtpClient.SendSome(msgList);
		}

		#endregion
		#region Properties
		public virtual ConnectionProtocols ConnectionProtocols
		{
			get
			{
				// Example: EnableSsl true with StartTls anything other than SecurityMode.False
				// gives Ssl. EnableSsl true with StartTls False gives StartTls. EnableSsl false
				// gives None whatever StartTls holds.
				if (m_smtpClient.EnableSsl)
					if (m_smtpClient.StartTls != SecurityMode.False)
						return ConnectionProtocols.Ssl;
					else
						return ConnectionProtocols.StartTls;
				else
					return ConnectionProtocols.None;
			}
			set
			{
				switch (value)
				{
					case ConnectionProtocols.Ssl:
						m_smtpClient.EnableSsl = true;
						m_smtpClient.StartTls = SecurityMode.True;
						break;

					case ConnectionProtocols.StartTls:
						m_smtpClient.EnableSsl = true;
						m_smtpClient.StartTls = SecurityMode.False;
						break;

					case ConnectionProtocols.None:
						// Only EnableSsl is cleared; StartTls keeps its previous value, which the
						// getter ignores while EnableSsl is false.
						m_smtpClient.EnableSsl = false;
						break;
				}
			}
		}
		/// <summary>
		/// This and the remaining properties read and write the transport's values directly, with
		/// no checks in this class.
		/// </summary>
		public Encoding Encoding
		{
			get { return m_smtpClient.Encoding; }
			set { m_smtpClient.Encoding = value; }
		}

		public virtual Boolean UseOAuth
		{
			get { return m_smtpClient.UseOAuth; }
			set { m_smtpClient.UseOAuth = value; }
		}

		public virtual String AccessToken
		{
			get { return m_smtpClient.AccessToken; }
			set { m_smtpClient.AccessToken = value; }
		}
		public virtual String Host
		{
			get { return m_smtpClient.Host; }
			set { m_smtpClient.Host = value; }
		}

		public virtual String Password
		{
			get { return m_smtpClient.Password; }
			set { m_smtpClient.Password = value; }
		}

		public virtual Int32 Port
		{
			get { return m_smtpClient.Port; }
			set { m_smtpClient.Port = value; }
		}

		public virtual Int32 TimeOut
		{
			get { return m_smtpClient.TimeOut; }
			set { m_smtpClient.TimeOut = value; }
		}
		public virtual String Username
		{
			get { return m_smtpClient.Username; }
			set { m_smtpClient.Username = value; }
		}
		#endregion
	}
}
