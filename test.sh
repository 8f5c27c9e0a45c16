#!/usr/bin/env bash
# Builds, starts the API with its database and stand-ins, runs the tests against it over HTTP, stops it.
. "$(dirname "$0")/scripts/services.sh"
trap stop_all EXIT
start_all
set +e
dotnet test "$ROOT/tests/SyneLin.Tests/SyneLin.Tests.csproj" -nologo
status=$?
exit $status
