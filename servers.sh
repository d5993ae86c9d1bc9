#!/usr/bin/env bash
# Installs what is missing, then starts on 127.0.0.1 the servers that the tests and the example use:
# Dovecot (POP3, port 110) and aiosmtpd (SMTP) sharing one Maildir, and the fax server stand-in.
#   bash servers.sh            starts them, prints where they are, stops them on Enter
#   bash servers.sh CMD ARGS   runs CMD with them up (ROBOFAX_* set in its environment), then stops them
# Every server is stopped by its process id; ROBOFAX_PIDFILE, when set, receives those ids.
set -u
cd "$(dirname "$0")"
need=""
for p in mono-complete dovecot-pop3d python3-aiosmtpd; do
  dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need || exit 1
fi
dotnet build stubs/FaxServer -v q -nologo || exit 1

export ROBOFAX_HOST=127.0.0.1 ROBOFAX_USER=robofax ROBOFAX_PASSWORD=robofax
export ROBOFAX_SMTP_PORT=${ROBOFAX_SMTP_PORT:-2525} ROBOFAX_FAX_PORT=${ROBOFAX_FAX_PORT:-8090}
export ROBOFAX_DIR=$(mktemp -d) ROBOFAX_FAX_MESSAGES=$PWD/stubs/FaxServer/messages
export ROBOFAX_MAILDIR=$ROBOFAX_DIR/Maildir
chmod 755 "$ROBOFAX_DIR"
mkdir -p "$ROBOFAX_MAILDIR"/{tmp,new,cur} "$ROBOFAX_DIR/home"
chown -R mail:mail "$ROBOFAX_MAILDIR" "$ROBOFAX_DIR/home"
cat > "$ROBOFAX_DIR/dovecot.conf" <<CONF
protocols = pop3
listen = $ROBOFAX_HOST
base_dir = $ROBOFAX_DIR/run
state_dir = $ROBOFAX_DIR/state
log_path = $ROBOFAX_DIR/dovecot.log
ssl = no
disable_plaintext_auth = no
first_valid_uid = 1
mail_location = maildir:$ROBOFAX_MAILDIR
passdb {
  driver = static
  args = password=$ROBOFAX_PASSWORD
}
userdb {
  driver = static
  args = uid=mail gid=mail home=$ROBOFAX_DIR/home
}
CONF

pids=()
stop() {
  for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
  for p in "${pids[@]}"; do while kill -0 "$p" 2>/dev/null; do sleep 0.2; done; done
  rm -rf "$ROBOFAX_DIR"
}
trap stop EXIT
started() {
  pids+=("$1")
  [ -n "${ROBOFAX_PIDFILE:-}" ] && echo "$1" >> "$ROBOFAX_PIDFILE"
  for i in $(seq 50); do
    (exec 3<>"/dev/tcp/$ROBOFAX_HOST/$2") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "server on port $2 did not start" >&2
  exit 1
}
/usr/sbin/dovecot -F -c "$ROBOFAX_DIR/dovecot.conf" &
started $! 110
setpriv --reuid=mail --regid=mail --init-groups /usr/bin/python3 -m aiosmtpd -n \
  -l "$ROBOFAX_HOST:$ROBOFAX_SMTP_PORT" -c aiosmtpd.handlers.Mailbox "$ROBOFAX_MAILDIR" &
started $! "$ROBOFAX_SMTP_PORT"
mono stubs/FaxServer/bin/Debug/net48/FaxServer.exe "$ROBOFAX_HOST:$ROBOFAX_FAX_PORT" "$ROBOFAX_FAX_MESSAGES" &
started $! "$ROBOFAX_FAX_PORT"

echo "POP3 (Dovecot): $ROBOFAX_HOST:110, any user name, password $ROBOFAX_PASSWORD"
echo "SMTP (aiosmtpd): $ROBOFAX_HOST:$ROBOFAX_SMTP_PORT"
echo "fax server stand-in: $ROBOFAX_HOST:$ROBOFAX_FAX_PORT, messages in $ROBOFAX_FAX_MESSAGES"
echo "Maildir: $ROBOFAX_MAILDIR"
echo "process ids: ${pids[*]}"
if [ $# -eq 0 ]; then
  read -r -p "press Enter to stop the servers " _
else
  "$@"
fi
