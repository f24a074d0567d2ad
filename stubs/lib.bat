#!/bin/sh
# Stand-in for lib.bat, the script that installs the tool's libraries.
echo "lib.bat stand-in ran"
