#!/usr/bin/env bash
# Starts the SQL Server stand-in (stubs/SqlServer) on loopback with the schema and the tests' data,
# runs the tests, and stops the stand-in whatever they end with. `bash run.sh example` does the same
# with the example's data and prints the example page instead.
set -euo pipefail
cd "$(dirname "$0")"
port=14330
mode=${1:-test}
data=tests/data.sql
[ "$mode" = example ] && data=example/data.sql
dotnet build stubs/SqlServer -nologo -v q
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll $port src/sam_System_CodeList.sql $data &
stub=$!
trap "kill $stub" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do kill -0 $stub; sleep 0.2; done
if [ "$mode" = example ]; then
	dotnet build example -nologo -v q
	mono example/bin/Host.exe
else
	export SAM3_CONNECTION_STRING="Data Source=127.0.0.1,$port;User ID=sa;Password=sa"
	dotnet test tests
fi
