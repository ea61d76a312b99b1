#!/usr/bin/env bash
# The README's test command: installs what is missing, builds, starts the stand-in servers,
# runs all tests under Mono and stops what it started. Without a DISPLAY the tests run under
# Xvfb, where a background loop answers the message boxes that error paths show.
set -u
cd "$(dirname "$0")/.."
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v Xvfb >/dev/null || need="$need xvfb"
command -v xdotool >/dev/null || need="$need xdotool"
if [ -n "$need" ]; then
	apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $need || exit 1
fi
dotnet build src/Tests/SQLToNeo.Tests.csproj -c Release || exit 1

started=()
stop() { [ ${#started[@]} -gt 0 ] && kill "${started[@]}" 2>/dev/null; bash stubs/servers.sh stop; }
trap stop EXIT
bash stubs/servers.sh start || exit 1
if [ -z "${DISPLAY:-}" ]; then
	Xvfb :97 -screen 0 1280x1024x24 >/dev/null 2>&1 & started+=($!)
	export DISPLAY=:97
	sleep 1
	while true; do
		for w in $(xdotool search --onlyvisible --name "" 2>/dev/null); do
			xdotool windowfocus "$w" key Return 2>/dev/null
		done
		sleep 1
	done & started+=($!)
fi

export MONO_IOMAP=all
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
	src/Tests/bin/Release/net48/SQLToNeo.Tests.dll --noresult
