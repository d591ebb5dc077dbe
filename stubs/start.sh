#!/usr/bin/env bash
# Starts the stand-in WelriNo service (stubs/WelriNoSerwer) on 127.0.0.1 with a data folder outside git,
# then the launcher with msiexec's stand-in on PATH; the arguments go to the launcher (e.g. /sos).
# The server stops when the launcher ends. Settings (environment):
#   WELRINO_DANE  data folder, laid out when missing (default $TMPDIR/welrino-dane; remove it to start anew)
#   WELRINO_PORT, WELRINO_HTTP  the service's tcp port (4000) and the download host's http port (4080)
#   SERWER_OPCJE  more switches for the server: --instaluj (start the pending update at once), --tempo ms
#   SERWER_PO     seconds to wait before the server starts (the launcher meanwhile finds no server)
set -e
cd "$(dirname "$0")/.."
DANE="${WELRINO_DANE:-${TMPDIR:-/tmp}/welrino-dane}"
PORT="${WELRINO_PORT:-4000}"
HTTP="${WELRINO_HTTP:-4080}"
dotnet build WelriNo.sln -c Release -v q -nologo
if [ ! -d "$DANE" ]; then
    for v in 1 2; do
        dotnet build stubs/ProgramZastepczy -c Release -v q -nologo -p:Version=$v.0.0.0 -o "$DANE/v$v"
    done
    mkdir -p "$DANE/Aplikacja/Raporty" "$DANE/Aktualizacja/Pliki/Raporty"
    cp "$DANE/v1/ProgramZastepczy.exe" "$DANE/Aplikacja/Infra.exe"
    cp "$DANE/v1/ProgramZastepczy.exe" "$DANE/InfraSOS.exe"
    cp "$DANE/v2/ProgramZastepczy.exe" "$DANE/Aktualizacja/Pliki/Infra.exe"
    rm -rf "$DANE/v1" "$DANE/v2"
    echo "Raport przykładowy" > "$DANE/Aplikacja/Raporty/raport.txt"
    for r in 1 2 3 4; do echo "Raport $r (wersja 2)" > "$DANE/Aktualizacja/Pliki/Raporty/raport$r.txt"; done
    printf 'Wersja 2.0.0.0:\r\n- nowe raporty\r\n- poprawki błędów\r\n' > "$DANE/Aktualizacja/zmiany.txt"
    echo "admin:tajne" > "$DANE/uzytkownicy.txt"
    echo "Instalator programu startowego (zastępczy)" > "$DANE/WelriNo.msi"
    echo "9.0.0.0" > "$DANE/WelriNo.msi.wersja"
fi
echo "Dane serwera: $DANE"
(sleep "${SERWER_PO:-0}"; exec mono stubs/WelriNoSerwer/bin/Release/net48/WelriNoSerwer.exe "$DANE" --port "$PORT" --http "$HTTP" $SERWER_OPCJE) &
SERWER=$!
trap 'kill $SERWER 2>/dev/null' EXIT
sleep 2
PATH="$PWD/stubs/msiexec:$PATH" MSIEXEC_ZAPIS="$DANE/msiexec.txt" http_proxy="http://127.0.0.1:$HTTP" \
    mono 002_WelriNo/src/WelriNo/bin/Release/net48/WelriNo.exe "$@"
