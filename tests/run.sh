#!/usr/bin/env bash
# Starts the site and tests the page over HTTP, with its own rows in MariaDB.
set -o pipefail
cd "$(dirname "$0")/.."
url=$(bash start.sh | tail -n 1) || exit 1
key=$(sed -n 's/.*"WAVE_API_KEY" value="\([^"]*\)".*/\1/p' src/Web.config)
mariadb ft -e "DELETE FROM FiveMinBars WHERE DBName = 'TEST';
    INSERT INTO FiveMinBars VALUES ('TEST', '1', '22', '2024-01-02 09:20:00', 100.75, 102, 100.5, 101.8, 900),
    ('TEST', '1', '22', '2024-01-02 09:15:00', 100, 101.5, 99.25, 100.75, 1200),
    ('TEST', '1', '23', '2024-01-02 09:15:00', 50, 51, 49, 50.5, 300)" || exit 1
query='Time=2024-01-02%2009:15:00&Token=22&DBName=TEST&MarketSegmentId=1'
rows=$'2024-01-02 09:15:00,100.00,101.50,99.25,100.75,1200~\r\n2024-01-02 09:20:00,100.75,102.00,100.50,101.80,900~'
passed=0
failed=0

tdes()
{
    printf '%s' "$query" | openssl enc -des-ede -K "$(printf '%s' "$1" | md5sum | cut -c1-32)" -nosalt | base64 -w0
}

result()
{
    if [ "$2" == "$3" ]; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        echo "FAIL $1: $(printf '%q' "$3")"
    fi
}

check()
{
    local name=$1 expected=$2
    shift 2
    result "$name" "$expected|200" "$(curl -s -G "$url" -w '|%{http_code}' "$@")"
}

check "plain query" "$rows" -d "$query"
check "colsep and rowsep" '2024-01-02 09:15:00,100.00,101.50,99.25,100.75,1200|;2024-01-02 09:20:00,100.75,102.00,100.50,101.80,900|' -d "$query&colsep=%7C&rowsep=;"
check "Base64 enct" "$rows" -d type=1 --data-urlencode "enct=$(printf '%s' "$query" | base64 -w0)"
check "Triple DES enct" "$rows" -d type=2 --data-urlencode "enct=$(tdes "$key")"
check "type without enct" "$rows" -d "type=2&$query"
check "param key" "" -d "$query&param=1"
check "no matching bar" "" -d "${query/Token=22/Token=24}"
check "enct not Base64" "" -d type=1 -d "enct=not*Base64"
logged=$(grep -c CryptographicException src/App_Data/ft.log)
check "enct that does not decrypt" "" -d type=2 --data-urlencode "enct=$(tdes wrong-key)"
result "exception logged" "$((logged + 1))" "$(grep -c CryptographicException src/App_Data/ft.log)"

echo "$passed passed, $failed failed"
[ "$failed" == 0 ]
