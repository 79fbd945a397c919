#!/usr/bin/env bash
# Installs what is missing, builds, then runs the tests (bash run.sh test) or the example host
# (bash run.sh example) in a 32-bit Mono: the bridge casts pointers to int, as its 32-bit phone did.
set -euo pipefail
cd "$(dirname "$0")"
case "$(uname -m)" in
  x86_64) arch=i386 ;;
  aarch64) arch=armhf ;;
  *) echo "run.sh: no 32-bit Mono for $(uname -m)" >&2; exit 2 ;;
esac
mono=.mono32/usr/bin/mono-sgen
if [ ! -x $mono ] || ! command -v ilasm >/dev/null; then
  # Debian's 32-bit Mono can't be installed beside the native one: unpack its runtime into .mono32.
  export DEBIAN_FRONTEND=noninteractive
  dpkg --add-architecture $arch
  apt-get update -q
  apt-get install -y -q mono-devel libc6:$arch libgssapi-krb5-2:$arch zlib1g:$arch
  rm -rf .mono32 && mkdir -p .mono32/debs
  (cd .mono32/debs && apt-get download mono-runtime-sgen:$arch mono-runtime-common:$arch)
  for deb in .mono32/debs/*.deb; do dpkg -x "$deb" .mono32; done
fi
sed "s|\$mono_libdir/libmono-native.so|$PWD/.mono32/usr/lib/libmono-native.so|" /etc/mono/config > .mono32/config
config="MONO_CONFIG=$PWD/.mono32/config"  # for the 32-bit Mono alone: the native one runs ilasm
run=(env "$config" "$mono")
if ! "${run[@]}" --version >/dev/null 2>&1; then
  # an Arm CPU that can't run 32-bit code
  command -v qemu-arm-static >/dev/null || apt-get install -y -q qemu-user-static
  run=(env "$config" qemu-arm-static "$mono")
fi
case "${1:-}" in
  test)
    dotnet build tests -c Release -nologo -v q
    "${run[@]}" "$(dotnet msbuild tests -getProperty:XunitConsole48Path | tr '\\' /)" tests/bin/Release/net48/WinRTBridge.Tests.dll -noshadow ;;
  example)
    dotnet build examples/Host -c Release -nologo -v q
    "${run[@]}" examples/Host/bin/Release/net48/Host.exe ;;
  *) echo "usage: bash run.sh test|example" >&2; exit 2 ;;
esac
