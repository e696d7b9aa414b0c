// log4net reads its configuration (the <log4net> section of Map2X.exe.config) when the
// bootstrapper first asks for the "Application" logger.
[assembly: log4net.Config.XmlConfigurator(Watch = false)]
