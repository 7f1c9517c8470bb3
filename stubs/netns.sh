#!/bin/sh
# Test hosts for the board stand-in (stubs/SwiftBoard): two network namespaces joined by a veth
# pair on TEST-NET-1. The board's side (gt-board, 192.0.2.1) is the gateway of the program's side
# (gt-prog, 192.0.2.2), so the USB path probes only the board and the LAN search's broadcast
# reaches it. Usage: netns.sh up|down (both idempotent).
set -e
B=gt-board P=gt-prog
case "$1" in
up)
    ip netns list | grep -qw "$B" || ip netns add "$B"
    ip netns list | grep -qw "$P" || ip netns add "$P"
    ip -n "$B" link show "$B" >/dev/null 2>&1 || ip link add "$B" netns "$B" type veth peer name "$P" netns "$P"
    ip -n "$B" addr replace 192.0.2.1/24 broadcast 192.0.2.255 dev "$B"
    ip -n "$P" addr replace 192.0.2.2/24 broadcast 192.0.2.255 dev "$P"
    for n in "$B" "$P"; do
        ip -n "$n" link set lo up
        ip -n "$n" link set "$n" up
    done
    ip -n "$P" route replace default via 192.0.2.1 dev "$P"
    ;;
down)
    for n in "$B" "$P"; do
        ! ip netns list | grep -qw "$n" || ip netns del "$n"
    done
    ;;
*)
    echo "usage: $0 up|down" >&2
    exit 2
    ;;
esac
