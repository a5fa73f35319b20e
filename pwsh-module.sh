#!/usr/bin/env bash
# Loads the cmdlet module (out/module/RENRILIO.Garladex.VirtualClientConfig.dll) into PowerShell 7
# on the stand-in machine in run/module/ and runs a PowerShell command there: the arguments, else
# Get-AvVirtualClient. PowerShell is installed into .tools/pwsh and the solution built first when
# missing. Delete run/module/ to start again from the sample state.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/run/module"
PWSH="$ROOT/.tools/pwsh/pwsh"
MODULE="$ROOT/out/module/RENRILIO.Garladex.VirtualClientConfig.dll"

if [ ! -x "$PWSH" ]; then
    dotnet tool install --tool-path "$ROOT/.tools/pwsh" PowerShell --version 7.6.10
fi
if [ ! -f "$MODULE" ]; then
    dotnet build "$ROOT/RENRILIO.slnx"
fi

# The stand-in machine's state (stubs/WindowsStandIn), kept across runs once copied.
mkdir -p "$RUN"
if [ ! -f "$RUN/cluster.xml" ]; then
    cp "$ROOT/stubs/state/cluster.xml" "$RUN/cluster.xml"
fi
export WINDOWS_STANDIN_STATE="$RUN/cluster.xml"
export HOME="$RUN" POWERSHELL_TELEMETRY_OPTOUT=1

cd "$RUN"
exec "$PWSH" -NoProfile -NonInteractive -Command "Import-Module '$MODULE'; ${*:-Get-AvVirtualClient}"
