/*
 * Abstract base that keeps connection state (an open flag, host, user name, ToggleMode options and
 * a disposing flag) and exposes it only through accessors. Subclasses supply Connect, Disconnect,
 * SetTimeout, Attach and SetLimit. Disposal is reachable only through the explicit
 * IDisposable.Dispose, which calls the virtual Dispose(true); that method is empty here.
 */
using System;
using System.Web;
using System.Net.Cache;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;

using System.Security.AccessControl;
using System.IO.Compression;

using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal abstract class ResourceBase : IDisposable
{
  protected bool isOpen;
  protected string host;
  protected ToggleMode options;
  protected string userName;
  protected bool isDisposing;

  protected virtual void Dispose(bool disposing)
  {
  }

  /// <summary>
  /// Clears only the open and disposing flags. Host, userName and options keep their values, so
  /// HasHost and HasUserName can still return true after a reset.
  /// </summary>
  internal virtual void Reset()
  {
    this.isOpen = false;
    this.isDisposing = false;
  }

  void IDisposable.Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize((object) this);
  }

  [SpecialName]
  internal bool HasHost()
  {
    return this.host != null;
  }

  [SpecialName]
  internal bool HasUserName()
  {
    return this.userName != null;
  }

  [SpecialName]
  internal bool IsOpen()
  {
    return this.isOpen;
  }

  [SpecialName]
  internal ToggleMode Options()
  {
    return this.options;
  }

  [SpecialName]
  internal bool IsDisposing()
  {
    return this.isDisposing;
  }

  internal abstract void Connect(bool secure, ConnectionOptions2 connectionOptions);

  internal abstract void Disconnect(bool force, bool disposing);

  internal abstract void SetTimeout(int timeout);

  internal abstract void Attach(EncodingStreamWriter2 writer);

  internal abstract void SetLimit(int limit);
}
