#!/usr/bin/env bash
# Starts the program here with what it needs from stubs/: Azurite, the backend replacement on
# https://localhost:7225 (the address a Debug build of the app posts to), and the host that plays
# Android and shows the app in a browser. It prints the address to open in Chromium.
#   stubs/start.sh [app link, e.g. lanralin://open.shop/1050]
# Settings: LORLARA_DATA (data folder, default .data), LORLARA_GALLERY (folder of pictures, default
# $LORLARA_DATA/gallery), LORLARA_QR_IMAGE (picture the QR scanner's camera sees), LORLARA_PORT (5080),
# LORLARA_NETWORK (none: no network), LORLARA_APP_VERSION, LORLARA_LOCATION.
set -euo pipefail
cd "$(dirname "$0")/.."
export LORLARA_DATA="${LORLARA_DATA:-$PWD/.data}"
mkdir -p "$LORLARA_DATA/gallery"
npm ci --prefix stubs/Backend --no-audit --no-fund --silent
npm ci --prefix 006_LorlaRaClient --no-audit --no-fund --silent
eval "$(stubs/Backend/trust-dev-cert.sh "$LORLARA_DATA/certs")"
trap 'kill $(jobs -p) 2>/dev/null || true' EXIT
(cd stubs/Backend && npx azurite-blob --silent --location "$LORLARA_DATA/azurite" --blobHost 127.0.0.1 --blobPort 10000 --skipApiVersionCheck) &
dotnet build stubs/Backend -v q -nologo > /dev/null
dotnet build stubs/Host -v q -nologo > /dev/null
dotnet run --no-build --project stubs/Backend &
until curl -sk -o /dev/null https://localhost:7225/; do sleep 1; done
dotnet run --no-build --project stubs/Host -- "$@"
