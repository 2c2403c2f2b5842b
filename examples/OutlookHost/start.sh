#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1, saves its address and the admin/admin login in the
# add-in's own settings, then runs the host example: `bash examples/OutlookHost/start.sh [old]`.
set -euo pipefail
cd "$(dirname "$0")/../.."
port=${PORT:-8080}
export MONO_IOMAP=all

dotnet build Zenvelia.sln -v q -nologo -clp:ErrorsOnly
mono stubs/CloudServer/bin/Debug/net48/CloudServer.exe "$port" >/dev/null &
trap 'kill $!' EXIT
sleep 1

if [ "${1:-}" = old ]; then
    csharp -r:Zenvelia/bin/Debug/net48/Zenvelia.dll \
        -e "new Zenvelia.Data.ZenveliaApiResult(\"http://127.0.0.1:$port\", \"admin\", \"admin\").GetConfiguration().Wait();"
else
    csharp -r:Zenvelia.SDK.Support/bin/Debug/net48/Zenvelia.SDK.Support.dll \
        -e "var s = Zenvelia.SDK.Support.Settings.RegistryManager.Instance; s.Read(); var h = s.Holder; h.Url = \"http://127.0.0.1:$port/\"; h.Username = h.UserId = \"admin\"; h.AppPassword = \"admin\"; h.Status = Zenvelia.SDK.Support.Objects.AddinStatus.LoggedIn; s.Write();"
fi

mono examples/OutlookHost/bin/Debug/net48/OutlookHost.exe "$@"
