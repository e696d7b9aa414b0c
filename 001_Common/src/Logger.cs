/*
 * Exposes a replaceable log4net logger factory; assigning GetLog changes the logger every caller
 * gets.
 */
using log4net;
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using log4net.Config;

namespace Common
{
    public static class Logger
    {
        public static Func<ILog> GetLog = () => log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);     
    }
}
