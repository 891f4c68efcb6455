#!/usr/bin/env bash
# 构建后逐个测试类在各自的测试进程里运行：Mono 在一个进程里反复创建、卸载程序域时偶尔在 SQLite 排序规则
# 委托的封送处崩溃（marshal.c 断言），所以每类一个进程，测试主机崩溃（或一个测试 5 分钟没有进展而被结束）的类最多重跑两次。最后打印 "N passed, N failed"。
set -u
cd "$(dirname "$0")/.."
dotnet build ZenvaNia.slnx -nologo -v q || exit 1
passed=0; failed=0; rc=0
for cls in $(grep -ho "public class [A-Za-z]*Tests\b" tests/ZenvaNia.Tests/*.cs | awk '{print $3}' | sort -u); do
  for try in 1 2 3; do
    out=$(dotnet test tests/ZenvaNia.Tests --no-build --blame-hang-timeout 5m --blame-hang-dump-type none --filter "FullyQualifiedName~ZenvaNia.Tests.$cls." 2>&1); r=$?
    if [ $try != 3 ] && grep -q "Test host process crashed" <<<"$out"; then echo "$cls: test host crashed, running the class again"; continue; fi
    break
  done
  grep -E "^\s+Failed |Error Message|^\s{3}\S|Passed!|Failed!|aborted" <<<"$out" | head -n 60
  p=$(sed -nE 's/.*Passed: *([0-9]+),.*/\1/p' <<<"$out" | tail -n 1); f=$(sed -nE 's/.*Failed: *([0-9]+),.*/\1/p' <<<"$out" | tail -n 1)
  passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  if [ $r != 0 ]; then rc=1; [ -n "$f" ] && [ "$f" != 0 ] || failed=$((failed + 1)); fi
done
echo "$passed passed, $failed failed"
exit $rc
