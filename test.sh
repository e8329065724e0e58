#!/usr/bin/env bash
# Builds the program and its tests, starts a throw-away Dovecot (POP3 and IMAP on 127.0.0.1)
# and runs the tests on Mono under Xvfb. Installs Mono, Xvfb and Dovecot from Debian when missing.
set -euo pipefail
cd "$(dirname "$0")"

missing=()
for package in mono-complete xvfb xauth dovecot-imapd dovecot-pop3d; do
  dpkg -s "$package" >/dev/null 2>&1 || missing+=("$package")
done
if [ ${#missing[@]} -gt 0 ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends "${missing[@]}"
fi

dotnet build tests/MailAttachmentManager.Tests.csproj -c Release

# The test mail server: its own config, users and mailboxes under a temp dir.
dir=$(mktemp -d)
chmod 755 "$dir"
install -d -o nobody -g nogroup "$dir/mail"
mkdir -p "$dir/home"
for user in pop3test imaptest fehlertest formtest; do
  echo "$user:{PLAIN}geheim" >> "$dir/users"
done
cat > "$dir/dovecot.conf" <<CONF
protocols = imap pop3
listen = 127.0.0.1
base_dir = $dir/run
state_dir = $dir/state
log_path = $dir/dovecot.log
ssl = no
passdb {
  driver = passwd-file
  args = $dir/users
}
userdb {
  driver = static
  args = uid=nobody gid=nogroup home=$dir/mail/%u
}
mail_location = maildir:~/Maildir
service imap-login {
  inet_listener imap {
    port = 10143
  }
}
service pop3-login {
  inet_listener pop3 {
    port = 10110
  }
}
CONF
dovecot -c "$dir/dovecot.conf" 2>"$dir/dovecot.stderr"
stop_dovecot() {
  pid=$(cat "$dir/run/master.pid" 2>/dev/null || true)
  if [ -n "$pid" ]; then
    kill "$pid"
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
  fi
  rm -rf "$dir"
}
trap stop_dovecot EXIT
for _ in $(seq 50); do [ -f "$dir/run/master.pid" ] && break; sleep 0.1; done

export MAM_TEST_HOST=127.0.0.1 MAM_TEST_IMAP_PORT=10143 MAM_TEST_POP3_PORT=10110
# HOME in the temp dir keeps the licence key and the password keys of the tests apart from the user's.
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
status=0
HOME="$dir/home" xvfb-run -a mono "$runner" tests/bin/Release/net48/MailAttachmentManager.Tests.dll -noshadow -parallel none | tee "$dir/tests.log" || status=$?
# The runner's summary as the plain line that CI reads.
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$dir/tests.log" | tail -n 1 |
  awk -F'[:,] *' '{print "tests: " $2 - $6 - $8 - $4 " passed, " $6 + $4 " failed, " $8 " skipped"}'
exit $status
