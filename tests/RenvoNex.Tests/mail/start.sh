#!/bin/sh
# Starts the test mail servers on 127.0.0.1: SMTP 10025 (python3-aiosmtpd, delivering into the
# Maildir of user "test"), POP3 10110 and IMAP 10143 (dovecot-pop3d, dovecot-imapd), user test/secret.
set -e
D=/tmp/renvonex-mail
mkdir -p $D/run $D/state $D/test/Maildir/cur $D/test/Maildir/new $D/test/Maildir/tmp
chmod -R 777 $D/test
echo "test:{PLAIN}secret" > $D/users
dovecot -c "$(dirname "$0")/dovecot.conf"
(umask 000; nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:10025 -c aiosmtpd.handlers.Mailbox $D/test/Maildir > $D/smtp.log 2>&1 &)
sleep 2
