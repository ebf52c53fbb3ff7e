#!/bin/sh
# Prints the loaded launchd daemons; the app looks for com.syrivik.eXplorer in it.
launchctl list
