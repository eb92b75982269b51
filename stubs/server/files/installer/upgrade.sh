#!/bin/sh
# Stand-in for the client installer that the stand-in server's version info names: the client copies
# this folder into its working folder and starts it; there is no newer client to install, so it only
# records the request.
echo "$(date '+%Y-%m-%d %H:%M:%S') upgrade requested $*" >> upgrade.log
