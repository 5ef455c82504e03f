#!/usr/bin/env bash
# The stand-in LAN: two network namespaces joined by a veth pair. wol-pc (10.77.0.1/24) is this
# machine, where the program, the examples and the tests run; wol-host (10.77.0.2/24, MAC
# 02-77-00-00-00-02, name
# "lanhost") answers pings and prints the MAC of each Wake-on-LAN packet it gets on UDP port 9
# (also written to /tmp/wol-lan/wol.log). No packet leaves it.
#   bash stubs/lan.sh up | down
#   bash stubs/lan.sh run CMD...   runs CMD inside wol-pc (stubs/ first on PATH, under Xvfb without a display)
#   bash stubs/lan.sh start        builds and starts CylaTec inside wol-pc
#   bash stubs/lan.sh test         builds everything, then runs the tests inside wol-pc
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
state=/tmp/wol-lan

up() {
  ip netns list | grep -qw wol-pc && return 0
  mkdir -p $state /etc/netns/wol-pc
  printf '127.0.0.1 localhost\n10.77.0.1 wolpc\n10.77.0.2 lanhost\n' > /etc/netns/wol-pc/hosts
  ip netns add wol-pc
  ip netns add wol-host
  ip link add wol0 netns wol-pc address 02:77:00:00:00:01 type veth peer name wol1 netns wol-host address 02:77:00:00:00:02
  ip -n wol-pc addr add 10.77.0.1/24 broadcast 10.77.0.255 dev wol0
  ip -n wol-host addr add 10.77.0.2/24 broadcast 10.77.0.255 dev wol1
  for ns in wol-pc wol-host; do
    ip -n $ns link set lo up
  done
  ip -n wol-pc link set wol0 up
  ip -n wol-host link set wol1 up
  : > $state/wol.log
  ip netns exec wol-host python3 -u -c '
import socket, sys
s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
s.setsockopt(socket.SOL_SOCKET, socket.SO_BROADCAST, 1)
s.bind(("", 9))
while True:
    d, a = s.recvfrom(1024)
    if len(d) >= 102 and d[:6] == b"\xff" * 6:
        print("WOL " + "-".join("%02X" % b for b in d[6:12]) + " from " + a[0], flush=True)
' >> $state/wol.log 2>&1 &
  echo $! > $state/listener.pid
}

down() {
  [ -f $state/listener.pid ] && kill "$(cat $state/listener.pid)" 2>/dev/null || true
  ip netns del wol-pc 2>/dev/null || true
  ip netns del wol-host 2>/dev/null || true
}

run() {
  up
  local x=()
  [ -n "${DISPLAY:-}" ] || x=(xvfb-run -a -s "-screen 0 1280x1024x24")
  ip netns exec wol-pc env PATH="$top/stubs:$PATH" MONO_IOMAP=all "${x[@]}" "$@"
}

case "${1:-}" in
  up) up ;;
  down) down ;;
  run) shift; run "$@" ;;
  start)
    dotnet build "$top/CylaTec/CylaTec.csproj" -v q -nologo
    run mono "$top/CylaTec/bin/Debug/net48/CylaTec.exe" ;;
  test)
    for p in tests/Tests.csproj examples/*/*.csproj; do dotnet build "$top/$p" -v q -nologo; done
    run dotnet test "$top/tests/Tests.csproj" --no-build ;;
  *) sed -n 2,10p "$0"; exit 2 ;;
esac
