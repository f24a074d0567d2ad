# Stand-in for the tool's settings file; it keeps the UserData folder for data.txt.
