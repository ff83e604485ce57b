#!/bin/sh
# Stand-in for the installer BriviLia-Setup-x.y.z.exe: installs nothing, records its arguments in
# installer-args.txt in the /D=<dir> folder and, for /AFGRESTART, starts the app there again with
# --updated once the app that started it has quit.
dir=. restart=
for a in "$@"; do
  case "$a" in
    /D=*) dir=${a#/D=} ;;
    /AFGRESTART) restart=1 ;;
  esac
done
echo "$*" > "$dir/installer-args.txt"
[ -n "$restart" ] || exit 0
while kill -0 "$PPID" 2>/dev/null; do sleep 0.5; done
exec mono "$dir/BriviLia.exe" --updated
