#!/usr/bin/env bash
# Starts XBLFriends the way a user does: builds it, starts the stand-in site (stubs/XboxLiveServer)
# when nothing answers on its port, then runs the program under Mono with the proxy pointing at the
# site and the stand-in browser engine (stubs/MonoWebKit) loaded; under Xvfb when there is no
# display. Arguments are passed on (MINIMIZE starts in the tray).
set -e
cd "$(dirname "$0")"
port=${XBL_PORT:-8642}
dotnet build XBLFriends.sln -c Release -nologo -v q -clp:ErrorsOnly
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  mono stubs/XboxLiveServer/bin/Release/net48/XboxLiveServer.exe "$port" stubs/xboxlive.xml > /tmp/xboxlive-site.log 2>&1 &
  until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
fi
export http_proxy=http://127.0.0.1:$port MONO_BROWSER_ENGINE=webkit MONO_IOMAP=all
export MONO_PATH=$PWD/stubs/MonoWebKit/bin/Release/net48
# No sound card: ALSA plays into the stand-in null device (Mono's player never ends without one).
[ -e /proc/asound/card0 ] || export ALSA_CONFIG_PATH=$PWD/stubs/alsa-null.conf
program=XBLFriends/bin/Release/net48/XBLFriends.exe
if [ -n "$DISPLAY" ]; then exec mono "$program" "$@"; fi
exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$program" "$@"
