#!/usr/bin/env bash
# Starts (start) or stops (stop) the stand-ins for SQL Server (see README): PostgreSQL with the
# sample database NeoCustomer (role neo, password neo) and the SQL Server stand-in on port 1433.
# Installs Debian's postgresql and mono-complete when they are missing.
set -u
cd "$(dirname "$0")"
state=/tmp/sqltoneo-standins
stop() {
	[ -f $state ] || return 0
	while read -r what a b; do
		case $what in
		pid) kill "$a" 2>/dev/null ;;
		pg) pg_ctlcluster "$a" "$b" stop ;;
		esac
	done < $state
	rm -f $state
}
case "${1:-}" in
start)
	need=""
	command -v pg_ctlcluster >/dev/null || need="$need postgresql"
	command -v mono >/dev/null || need="$need mono-complete"
	if [ -n "$need" ]; then
		apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need || exit 1
	fi
	stop
	: > $state
	if [ -z "$(pg_lsclusters -h)" ]; then
		pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -n 1)" main || exit 1
	fi
	read -r version cluster _ status _ < <(pg_lsclusters -h | head -n 1)
	if [ "$status" != online ]; then
		pg_ctlcluster "$version" "$cluster" start || exit 1
		echo "pg $version $cluster" >> $state
	fi
	runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 < NeoCustomer.sql || exit 1
	dotnet build SqlServerStandIn/SqlServerStandIn.csproj -c Release -v q -nologo || exit 1
	mono SqlServerStandIn/bin/Release/net48/SqlServerStandIn.exe > /tmp/sqltoneo-sqlserver.log 2>&1 &
	echo "pid $!" >> $state
	for i in $(seq 50); do
		grep -q listening /tmp/sqltoneo-sqlserver.log && exit 0
		sleep 0.2
	done
	echo "the SQL Server stand-in did not start" >&2; exit 1
	;;
stop)
	stop
	;;
*)
	echo "usage: $0 start|stop" >&2; exit 2
	;;
esac
