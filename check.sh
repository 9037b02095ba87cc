#!/usr/bin/env bash
# Installs what the build needs on Debian, builds everything and runs the tests, on a virtual
# display (Xvfb) and OpenAL Soft's null sound output.
set -euo pipefail
cd "$(dirname "$0")"
sudo=; [ "$(id -u)" = 0 ] || sudo=sudo
packages="xvfb xauth libgl1-mesa-dri libglx-mesa0 fonts-dejavu-core ffmpeg"
# The NuGet packages ship native libraries for x86_64 alone; elsewhere the system's are used.
[ "$(uname -m)" = x86_64 ] || packages="$packages libsdl2-2.0-0 libopenal-dev libfreetype-dev libfreeimage-dev"
if ! dpkg -s $packages >/dev/null 2>&1; then
    $sudo apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -qq $packages >/dev/null
fi
# The content builder runs ffmpeg and ffprobe under these names for the sounds.
$sudo ln -sf "$(command -v ffmpeg)" /usr/local/bin/mgcb-ffmpeg
$sudo ln -sf "$(command -v ffprobe)" /usr/local/bin/mgcb-ffprobe
dotnet build PongReturns.slnx
ALSOFT_DRIVERS=null xvfb-run -a -s "-screen 0 1920x1080x24" dotnet test PongReturns.slnx --no-build -m:1
