/*
 * Collects the machine-wide paths, file names, service name and timeouts used to locate and drive
 * a Net-SNMP agent under the common application data folder. The static string fields are built
 * from one another when the type initializes, in declaration order, so PROGRAMDATA_PATH must stay
 * above every field that uses it.
 */
using System;

namespace VxSnmpConfiguration
{
    public static class AgentConstants
    {
        /// <summary>
        /// The leading and trailing backslashes let this join straight onto the folder path, which
        /// has no trailing separator, and let file names be appended directly.
        /// </summary>
        public const string PROGRAMDATA_SUBPATH = "\\Dranetia\\VxSNMP Agent\\";
        public const int AGENT_START_STOP_TIMEOUT_MS = 30000;
        public const int AGENT_REGISTER_TIMEOUT_MS = 30000;
        public const int AGENT_CREATE_USER_TIME_ALLOWED_MS = 10000;
        public const string NET_SNMP_ENV_PERSISTENT_DIR = "SNMP_PERSISTENT_DIR";
        public const string NET_SNMP_ENV_PERSISTENT_FILE = "SNMP_PERSISTENT_FILE";
        public const string NET_SNMP_SERVICE_NAME = "Net-SNMP Agent";
        public const string SNMPD_CONFIG_FILE_BASENAME = "snmpd";
        public const string SNMPD_CONFIG_FILE_EXTENSION = ".conf";
        public const string SNMPD_CONFIG_FILE_NAME = SNMPD_CONFIG_FILE_BASENAME + SNMPD_CONFIG_FILE_EXTENSION;
        public const string AGENT_EXE_NAME = "snmpd" + ".exe";
        public static string PROGRAMDATA_PATH = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public static string SNMPD_CONFIG_FILE_PATH = string.Format("{0}{1}", PROGRAMDATA_PATH, PROGRAMDATA_SUBPATH);
        public static string SNMPD_CONFIG_FILE_BACKUP_PATH = SNMPD_CONFIG_FILE_PATH + "snmpd_conf_backups\\";
        public static string SNMPD_CONFIG_FILE = SNMPD_CONFIG_FILE_PATH + SNMPD_CONFIG_FILE_NAME;
        public static string SNMPD_PERSIST_PATH = string.Format("{0}{1}persist", PROGRAMDATA_PATH, PROGRAMDATA_SUBPATH);
        /// <summary>
        /// The executable lives in the same directory as the configuration file.
        /// </summary>
        public static string AGENT_EXE_PATH = string.Format("{0}{1}", PROGRAMDATA_PATH, PROGRAMDATA_SUBPATH);
        public static string AGENT_EXE = AGENT_EXE_PATH + AGENT_EXE_NAME;
        /// <summary>
        /// The config path is quoted because the subpath contains a space.
        /// </summary>
        public static string AGENT_REGISTER_OPTIONS = "-quiet -c \"" + SNMPD_CONFIG_FILE + "\"";
    }
}
