/* Stand-in for the Windows Simple MAPI library (MAPI32.DLL), which this machine does not have:
   Mellator.Mail's MapiMail calls MAPISendMail. There is no default mail program here to take the
   message, so it reports SUCCESS_SUCCESS (0) and delivers nothing. Built by
   017_Mellator/Mellator.Mail.csproj into libMAPI32.so on non-Windows builds. */
unsigned int MAPISendMail(void *session, void *uiParam, void *message, unsigned int flags, unsigned int reserved)
{
    return 0;
}
