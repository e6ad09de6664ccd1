#!/bin/sh
# Stand-in for Windows Installer (msiexec.exe): installs and removes nothing; it records each request it is
# given as one line (its arguments) appended to $MSIEXEC_LOG, default ${TMPDIR:-/tmp}/msiexec.log.
# The uninstaller (004) starts "<System folder>\msiexec.exe"; Mono's System folder is empty, so it runs
# /msiexec.exe: install this script there with  install -m 755 stubs/msiexec/msiexec.sh /msiexec.exe
echo "$*" >> "${MSIEXEC_LOG:-${TMPDIR:-/tmp}/msiexec.log}"
