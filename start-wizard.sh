#!/usr/bin/env bash
# Starts the wizard (out/bin/av_cluster_config_wizard.exe) under Mono on the stand-in machine
# in run/wizard/, building the solution first if the exe is missing. Arguments go to the wizard.
# Its switches are the lines of out/var/av_cluster_config_wizard.cmd; its log is
# out/var/av_cluster_config_wizard.log. Delete run/wizard/ to start again from the seeds.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/run/wizard"
EXE="$ROOT/out/bin/av_cluster_config_wizard.exe"

if [ ! -f "$EXE" ]; then
    dotnet build "$ROOT/RENRILIO.slnx"
fi

# The stand-in machine's state (stubs/WindowsStandIn), kept across runs once copied.
mkdir -p "$RUN"
if [ -f "$ROOT/stubs/state/cluster.xml" ] && [ ! -f "$RUN/cluster.xml" ]; then
    cp "$ROOT/stubs/state/cluster.xml" "$RUN/cluster.xml"
fi
export WINDOWS_STANDIN_STATE="$RUN/cluster.xml"

# Its registry: the agent service's ImagePath and the products' Uninstall entries.
if [ ! -d "$RUN/registry" ]; then
    cp -r "$ROOT/stubs/registry" "$RUN/registry"
fi
export MONO_REGISTRY_PATH="$RUN/registry"

# Its install tree, where that ImagePath points (C:\ is the folder "C:" under MONO_IOMAP).
AVS="$RUN/C:/Program Files/avs"
mkdir -p "$AVS/bin" "$AVS/var"
for f in av_cluster_config_support.dll windows.pin winclusterfs.pin hypervvss.pin avexvss.pin \
         sql.pin avmossvss.pin avlotus.pin oracle.pin sap.pin; do
    touch "$AVS/bin/$f"
done

# The wizard's own var folder beside out/bin, with its (empty) cmd file. Installed, the wizard's
# bin\..\var is the install var folder, where its result page looks for the wizard's log.
mkdir -p "$ROOT/out/var"
touch "$ROOT/out/var/av_cluster_config_wizard.cmd"
ln -sfn "$ROOT/out/var/av_cluster_config_wizard.log" "$AVS/var/av_cluster_config_wizard.log"
# Mono's File.Exists takes a path that starts with a drive letter as it is written, without
# MONO_IOMAP: the result page's two logs of fixed name, and the log of an agent whose var folder
# is this one, are found under those names too.
for log in av_cluster_config_wizard.log GarladexClusterConfiguration.log avagent.log; do
    ln -sfn "C:/Program Files/avs/var/$log" "$RUN/C:\\Program Files\\avs\\var\\$log"
done

export MONO_IOMAP=all
export PATH="$ROOT/stubs/bin:$PATH"
cd "$RUN"
exec mono "$EXE" "$@"
