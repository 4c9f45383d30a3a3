#!/usr/bin/env bash
# Stand-in for the app's server: makes the ASP.NET Core development certificate (which the server
# stand-in serves https://localhost:7225 with) trusted by the .NET and OpenSSL clients of a run.
# Creates the certificate if missing, exports it (certificate only) as PEM into a folder, and
# prints the environment lines that add it to the trusted roots:
#   eval "$(stubs/Backend/trust-dev-cert.sh [folder])"
set -euo pipefail
dir="${1:-${TMPDIR:-/tmp}/backend-dev-cert}"
mkdir -p "$dir"
dotnet dev-certs https --check >/dev/null 2>&1 || dotnet dev-certs https >/dev/null
dotnet dev-certs https --export-path "$dir/aspnetcore-dev.pem" --format PEM >/dev/null
if command -v openssl >/dev/null; then openssl rehash "$dir" >/dev/null 2>&1 || true; fi
{ if [ -f /etc/ssl/certs/ca-certificates.crt ]; then cat /etc/ssl/certs/ca-certificates.crt; fi; cat "$dir/aspnetcore-dev.pem"; } > "$dir/ca-bundle.crt"
echo "export SSL_CERT_DIR=\"$dir:/etc/ssl/certs\""
echo "export SSL_CERT_FILE=\"$dir/ca-bundle.crt\""
