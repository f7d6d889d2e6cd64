// Written from its callers: the TLS mode of the SMTP client (RenvoNex.Smtp.SmtpClient sets True for a direct
// SSL link and False for STARTTLS on a plain link, together with EnableSsl).
internal enum SecurityMode
{
	False = 0,
	True = 1,
}
