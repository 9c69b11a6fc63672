using System;
using System.Runtime.InteropServices;

// info
// http://msdn.microsoft.com/en-us/library/windows/desktop/aa379318%28v=vs.85%29.aspx
// http://msdn.microsoft.com/en-us/library/windows/desktop/bb773354%28v=vs.85%29.aspx
// http://msdn.microsoft.com/en-us/library/aa746342.aspx

namespace qualelia.CaptureCAM.Utility
{
    /* Summary:
     * 
     * Scope flags:
     * 
     * Sets the default scope types  that will be pre selected in the upper combobox
     * Can be used to set multiple scopes
     * 
     * TargetComputerLocal
     *                          "The system being administered."
     * TargetComputerJoinedDomain
     *                          "An account located in a domain that the administered system is joined to. This account is not located on the administered system."
     * TargetComputerEnterpriseDomain
     *                          "An account located in a domain that the administered system is joined to, but within the scope of the domain consisting of the enterprise of which the domain of the administered system is a member. This account is not located on the administered system."
     * GlobalCatalog
     *                          "Global catalog."
     * ExternalTrustedDomains
     *                          "An external account located outside both the domain consisting of the enterprise of which the domain of the administered system is a member as well as the domain that the administered system is joined to."
     * Workgroup
     *                          "The workgroup that the administered system is a member of."
     * UserEntered
     *                          "A scope entered by the user."
     * 
     * ObjectType Flags:
     * 
     * Sets the object that are visible in the selection box as well as the what is seleceted by default
     * Can be used to set multiple flags
     * 
     * Users                
     *                           "User objects"
     * Groups
     *                           "Downlevel group, Global group, Domain local group and Universal group objects"
     * Computers
     *                           "Computer objects"
     * Contacts
     *                           "Contact objects"
     * BuiltInGroups
     *                           "Groups that come by default with Windows"
     * WellKnownPrincipals
     *                           "Well known system accounts such as Account Operators"
     * ServiceAccounts
     *                           "Service accounts"
     * PasswordSettings         
     *                           "Password settings objects"
     * ShowInAdvancedViewOnly -->
     *                            Display objects that have the "Show in Advanced View Only" attribute set
     * */
        
    public static class ADScope
    {
        /// <summary>
        /// Scope characteristics written to flScope; the DEFAULT_FILTER bits choose which
        /// object-type buttons the picker enables for a scope.
        /// </summary>
        [Flags]
        private enum DSOP_SCOPE_FLAG
        {
            DSOP_SCOPE_FLAG_STARTING_SCOPE = 0x00000001,
            DSOP_SCOPE_FLAG_WANT_PROVIDER_WINNT = 0x00000002,
            DSOP_SCOPE_FLAG_WANT_PROVIDER_LDAP = 0x00000004,
            DSOP_SCOPE_FLAG_WANT_PROVIDER_GC = 0x00000008,
            DSOP_SCOPE_FLAG_WANT_SID_PATH = 0x00000010,
            DSOP_SCOPE_FLAG_WANT_DOWNLEVEL_BUILTIN_PATH = 0x00000020,
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS = 0x00000040,  // The Users. If not present, the Users button is unavailable.
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS = 0x00000080,  // The Groups. If not present, the Groups button is unavailable.
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS = 0x00000100,  // The Computers. If not present, the Computers button is unavailable.
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS = 0x00000200,  // The Contacts. If not present, the Contacts button is unavailable.
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_SERVICE_ACCOUNTS = 0x00000400,  // The Service accounts. If not present, the Service accounts button is unavailable.
            DSOP_SCOPE_FLAG_DEFAULT_FILTER_PASSWORDSETTINGS_OBJECTS = 0x00000800 // The Password settings objects, the msDS-passwordSettings object type. If not present, the Password settings objects button is unavailable.
        }
        /// <summary>
        /// Scope types written to flType; the public Scope values expand into one or two of these
        /// each.
        /// </summary>
        [Flags]
        private enum DSOP_SCOPE_TYPE
        {
            DSOP_SCOPE_TYPE_TARGET_COMPUTER = 0x00000001,
            DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN = 0x00000002,
            DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN = 0x00000004,
            DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN = 0x00000008,
            DSOP_SCOPE_TYPE_GLOBAL_CATALOG = 0x00000010,
            DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN = 0x00000020,
            DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN = 0x00000040,
            DSOP_SCOPE_TYPE_WORKGROUP = 0x00000080,
            DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE = 0x00000100,
            DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE = 0x00000200 
        }
        /// <summary>
        /// Not marked [Flags] but combined with | anyway; every member carries the 0x80000000 high
        /// bit, so the values only fit in a uint.
        /// </summary>
        private enum DSOP_DOWNLEVEL_FILTER : uint // object type filters
        {
            DSOP_DOWNLEVEL_FILTER_USERS = 0x80000001, // All user objects
            DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS = 0x80000002, // All local groups objects
            DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS = 0x80000004, // All global groups objects
            DSOP_DOWNLEVEL_FILTER_COMPUTERS = 0x80000008, // All computer objects
            DSOP_DOWNLEVEL_FILTER_WORLD = 0x80000010, // Everyone principal
            DSOP_DOWNLEVEL_FILTER_AUTHENTICATED_USER = 0x80000020, // AuthenticatedUser principal
            DSOP_DOWNLEVEL_FILTER_ANONYMOUS = 0x80000040, // Anonymous principal
            DSOP_DOWNLEVEL_FILTER_BATCH = 0x80000080, // Batch principal
            DSOP_DOWNLEVEL_FILTER_CREATOR_OWNER = 0x80000100, // Creator Owner principal
            DSOP_DOWNLEVEL_FILTER_CREATOR_GROUP = 0x80000200, // Creator Group principal
            DSOP_DOWNLEVEL_FILTER_DIALUP = 0x80000400, // Dialup principal
            DSOP_DOWNLEVEL_FILTER_INTERACTIVE = 0x80000800, // Interactive principal
            DSOP_DOWNLEVEL_FILTER_NETWORK = 0x80001000, // Network principal
            DSOP_DOWNLEVEL_FILTER_SERVICE = 0x80002000, // Service principal
            DSOP_DOWNLEVEL_FILTER_SYSTEM = 0x80004000, // System principal
            DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS = 0x80008000, // All well-known groups not listed here

            DSOP_DOWNLEVEL_FILTER_TERMINAL_SERVER = 0x80010000, // Terminal Server principal
            DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS = 0x80020000, // All well-known principals not listed here

            DSOP_DOWNLEVEL_FILTER_LOCAL_SERVICE = 0x80040000,
            DSOP_DOWNLEVEL_FILTER_NETWORK_SERVICE = 0x80080000,

            DSOP_DOWNLEVEL_FILTER_REMOTE_LOGON = 0x80100000,
            DSOP_DOWNLEVEL_FILTER_INTERNET_USER = 0x80200000,
            DSOP_DOWNLEVEL_FILTER_OWNER_RIGHTS = 0x80400000,
            DSOP_DOWNLEVEL_FILTER_SERVICES = 0x80800000
        }
        /// <summary>
        /// Uplevel object filters; only flBothModes is ever filled, so mixed-mode and
        /// native-mode-only filters stay zero.
        /// </summary>
        [Flags]
        private enum DSOP_FILTER : int
        {
            DSOP_FILTER_INCLUDE_ADVANCED_VIEW = 0x00000001, // objects wit systemflags with FLAG_CONFIG_ALLOW_RENAME, FLAG_CONFIG_ALLOW_LIMITED_MOVE, or FLAG_DISALLOW_DELETE set
            DSOP_FILTER_USERS = 0x00000002,   // user objects
            DSOP_FILTER_BUILTIN_GROUPS = 0x00000004,   // built-in groups, that is, groups with groupType GROUP_TYPE_BUILTIN_LOCAL_GROUP
            DSOP_FILTER_WELL_KNOWN_PRINCIPALS = 0x00000008,   // Other security principals that are in the well known container WellKnown Security Principals.
            DSOP_FILTER_UNIVERSAL_GROUPS_DL = 0x00000010,
            DSOP_FILTER_UNIVERSAL_GROUPS_SE = 0x00000020,
            DSOP_FILTER_GLOBAL_GROUPS_DL = 0x00000040,
            DSOP_FILTER_GLOBAL_GROUPS_SE = 0x00000080,
            DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL = 0x00000100,
            DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE = 0x00000200,
            DSOP_FILTER_CONTACTS = 0x00000400,
            DSOP_FILTER_COMPUTERS = 0x00000800,
            DSOP_FILTER_SERVICE_ACCOUNTS = 0x00001000, // Service accounts
            DSOP_FILTER_PASSWORDSETTINGS_OBJECTS = 0x00002000 // Password settings objects
        }

        /// <summary>
        /// Public scope selection; the bit values are independent of DSOP_SCOPE_TYPE and are
        /// translated bit by bit in CreateScopeTypeFlag.
        /// </summary>
        [Flags]
        public enum Scope
        {
            NoScope = 0x00000000,
            TargetComputerLocal = 0x00000001,
            TargetComputerJoinedDomain = 0x00000002,
            TargetComputerEnterpriseDomain = 0x00000004,
            GlobalCatalog = 0x00000008,
            ExternalTrustedDomains = 0x00000010,
            Workgroup = 0x00000020,
            UserEntered = 0x00000040,
        }
        /// <summary>
        /// Public object selection; each bit maps to scope flags, downlevel filters and uplevel
        /// filters in the three Create methods below.
        /// </summary>
        [Flags]
        public enum ObjectType
        {
            Nothing = 0x0,
            Users = 1,
            Groups = 2,
            Computers = 4,
            Contacts = 8,
            BuiltInGroups = 0x10,
            WellKnownPrincipals = 0x20,
            ServiceAccounts = 0x40,
            PasswordSettings = 0x80,
            ShowInAdvancedViewOnly = 0x100, // showadvanced
        }

        /// <summary>
        /// Union of every defined Scope bit, used to mask out unknown bits and to detect the
        /// "everything" case.
        /// </summary>
        static public Scope AllScopes
        {
            get
            {
                return   Scope.TargetComputerLocal |
                         Scope.TargetComputerJoinedDomain |
                         Scope.TargetComputerEnterpriseDomain |
                         Scope.GlobalCatalog |
                         Scope.ExternalTrustedDomains |
                         Scope.Workgroup |
                         Scope.UserEntered;
            }
        }
        /// <summary>
        /// Union of every defined ObjectType bit, including ShowInAdvancedViewOnly, so "all"
        /// requires that bit too.
        /// </summary>
        static public ObjectType AllObjectTypes
        {
            get
            {
                return  ObjectType.Users |
                        ObjectType.Groups |
                        ObjectType.Computers |
                        ObjectType.Contacts |
                        ObjectType.BuiltInGroups |
                        ObjectType.WellKnownPrincipals |
                        ObjectType.ServiceAccounts |
                        ObjectType.PasswordSettings |
                        ObjectType.ShowInAdvancedViewOnly;
            }
        }
        /// <summary>
        /// Any bit in this group turns on the Users button in CreateScopeFlag.
        /// </summary>
        static public ObjectType ObjectTypeUserPrincipals
        {
            get
            {
                return  ObjectType.Users |
                        ObjectType.WellKnownPrincipals;
            }
        }
        /// <summary>
        /// Any bit in this group turns on the Groups button in CreateScopeFlag.
        /// </summary>
        static public ObjectType ObjectTypeGroupPrincipals
        {
            get
            {
                return  ObjectType.Groups |
                        ObjectType.BuiltInGroups;
            }
        }
        /// <summary>
        /// Returned when the caller asks for every public scope, so the uplevel/downlevel pairs are
        /// all included.
        /// </summary>
        static private DSOP_SCOPE_TYPE DSOP_SCOPE_TYPE_ALL 
        {
            get
            {
                return  DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_TARGET_COMPUTER |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_GLOBAL_CATALOG |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_WORKGROUP |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE |
                        DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE;
            }
        }
        /// <summary>
        /// Every button flag without the starting-scope bit; CreateScopeFlag adds that bit only for
        /// the default entry.
        /// </summary>
        static private DSOP_SCOPE_FLAG DSOP_SCOPE_FLAG_ALL_DEFAULT
        {
            get
            {
                return  DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS |
                        DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS |
                        DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS |
                        DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS |
                        DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_SERVICE_ACCOUNTS |
                        DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_PASSWORDSETTINGS_OBJECTS;
            }
        }

        /// <summary>
        /// Layout must match the native filter-flags struct: the uplevel block first, then the
        /// downlevel word.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DSOP_FILTER_FLAGS
        {
            public DSOP_UPLEVEL_FILTER_FLAGS Uplevel;
            public UInt32 flDownlevel;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DSOP_UPLEVEL_FILTER_FLAGS
        {
            public UInt32 flBothModes;
            public UInt32 flMixedModeOnly;
            public UInt32 flNativeModeOnly;
        }

        /// <summary>
        /// Field order and sizes must match the native scope-init struct exactly because it is
        /// marshalled sequentially.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DSOP_SCOPE_INIT_INFO
        {
            public UInt32 cbSize;//	The size of the structure, in bytes.
            public UInt32 flType;//	Supplies one or more flags that describe the valid types of scope/ that is, the types of authority that can be searched. 
            public UInt32 flScope;//	Supplies one or more flags that describe the valid characteristics of the scope.
            [MarshalAs(UnmanagedType.Struct)]
            public DSOP_FILTER_FLAGS FilterFlags;//	Supplies filtering flags for refining the user query.
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwzDcName;//	Supplies the name of a domain controller for this scope.
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pwzADsPath;//	Supplies the ADsPath of an object for this scope.
            public UInt32 hr;//	Must be set to S_OK.
        }

        /// <summary>
        /// Builds at most two entries: one for the default (starting) scope and one for the
        /// remaining allowed scopes. Returns null when neither produces a scope type.
        /// </summary>
        public static DSOP_SCOPE_INIT_INFO[] CreateScopeInfos(Scope defaultScope, Scope allowedScope, ObjectType allowedObjects)
        {
            UInt32 scopeDefaultType = CreateScopeTypeFlag(defaultScope);
            // Removing the default bits keeps a scope from appearing in both entries. Example:
            // default Workgroup, allowed Workgroup|GlobalCatalog gives an allowed entry with only
            // the global catalog.
            UInt32 scopeAllowedType = CreateScopeTypeFlag(allowedScope & ~defaultScope); // if something is in default, remove from the allowed scope

            UInt32 withStartingScopeBitOn;
            // Both values are computed once and reused; only the first entry gets the
            // starting-scope bit.
            UInt32 scopeTypeFlag = CreateScopeFlag(allowedObjects,out withStartingScopeBitOn);
            UInt32 downlevelFilters = CreateDownlevelFilterFlag(allowedObjects);
            UInt32 uplevelFilters = CreateUplevelFilterFlag(allowedObjects);


            // Array length is 0, 1 or 2 depending on which scope sets ended up non-empty.
            int dsopSize = (scopeDefaultType > 0 ? 1 : 0) + (scopeAllowedType > 0 ? 1 : 0);


            if (dsopSize == 0)
                return null;

            DSOP_SCOPE_INIT_INFO[] dsops = new DSOP_SCOPE_INIT_INFO[dsopSize];

            int count = 0;
            if (scopeDefaultType > 0)
            {
                DSOP_SCOPE_INIT_INFO sinfo = new DSOP_SCOPE_INIT_INFO();
                
                // cbSize must hold the marshalled size, not the managed one, so Marshal.SizeOf is
                // used.
                sinfo.cbSize = (UInt32)Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));

                sinfo.flType = scopeDefaultType;
                // Only this entry carries the starting-scope flag, which makes its scope the one
                // preselected in the picker.
                sinfo.flScope = withStartingScopeBitOn;
                sinfo.FilterFlags.Uplevel.flBothModes =  uplevelFilters;
                sinfo.FilterFlags.flDownlevel = downlevelFilters;
                sinfo.pwzADsPath = null;
                sinfo.pwzDcName = null;
                // hr goes in as zero, which is S_OK.
                sinfo.hr = 0;

                dsops[count++] = sinfo;
            }

            if (scopeAllowedType > 0)
            {
                DSOP_SCOPE_INIT_INFO sinfo = new DSOP_SCOPE_INIT_INFO();
                
                sinfo.cbSize = (UInt32)Marshal.SizeOf(typeof(DSOP_SCOPE_INIT_INFO));
                sinfo.flType = scopeAllowedType;
                // Same button flags as the default entry but without the starting-scope bit.
                sinfo.flScope = scopeTypeFlag;
                sinfo.FilterFlags.Uplevel.flBothModes = uplevelFilters;
                sinfo.FilterFlags.flDownlevel = downlevelFilters;
                sinfo.pwzDcName = null;
                sinfo.pwzADsPath = null;
                sinfo.hr = 0;

                dsops[count++] = sinfo;
            }

            return dsops;
        }

        /// <summary>
        /// Maps public Scope bits to native scope types; returns 0 when no known bit is set, which
        /// CreateScopeInfos treats as "no entry".
        /// </summary>
        private static UInt32 CreateScopeTypeFlag(Scope scope)
        {
            Scope possibleScopes = AllScopes; // every scope we know of

            Scope scopeInScope = possibleScopes & scope; // filter out any other types we might not know of

            if (scopeInScope == 0)
                return 0; // reject if scope is 0, also covers null and undefined
            // Exact match with every known scope short-circuits to the full native set.
            if (scopeInScope == possibleScopes)
                return (UInt32)DSOP_SCOPE_TYPE_ALL; // do not filter by scope

            DSOP_SCOPE_TYPE scopeFlag = 0;
            // build the flags
            if ((scope & Scope.TargetComputerLocal) == Scope.TargetComputerLocal)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_TARGET_COMPUTER;

            // Joined domain covers both the uplevel and downlevel variants.
            if ((scope & Scope.TargetComputerJoinedDomain) == Scope.TargetComputerJoinedDomain)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN |
                             DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_DOWNLEVEL_JOINED_DOMAIN;

            if ((scope & Scope.TargetComputerEnterpriseDomain) == Scope.TargetComputerEnterpriseDomain)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_ENTERPRISE_DOMAIN;

            if ((scope & Scope.GlobalCatalog) == Scope.GlobalCatalog)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_GLOBAL_CATALOG;

            // External trusted domains likewise expand to the uplevel and downlevel variants.
            if ((scope & Scope.ExternalTrustedDomains) == Scope.ExternalTrustedDomains)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_EXTERNAL_UPLEVEL_DOMAIN |
                             DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_EXTERNAL_DOWNLEVEL_DOMAIN;

            if ((scope & Scope.Workgroup) == Scope.Workgroup)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_WORKGROUP;

            if ((scope & Scope.UserEntered) == Scope.UserEntered)
                scopeFlag |= DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_USER_ENTERED_UPLEVEL_SCOPE |
                             DSOP_SCOPE_TYPE.DSOP_SCOPE_TYPE_USER_ENTERED_DOWNLEVEL_SCOPE;

            return (UInt32)(scopeFlag);
        }

        /// <summary>
        /// Returns the button flags for a non-default scope and, through the out parameter, the
        /// same flags plus the starting-scope bit for the default scope.
        /// </summary>
        private static UInt32 CreateScopeFlag(ObjectType objectTypeInScope, out UInt32 withStartingScopeBitOn)
        {
            ObjectType possibleObjectTypes = AllObjectTypes;
            ObjectType objectType = objectTypeInScope & possibleObjectTypes; // filter anything out not in here

            // Set before the empty check, so with no object types the out value still holds the
            // starting-scope bit while the return value is 0.
            withStartingScopeBitOn = (uint)DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_STARTING_SCOPE;

            if (objectType == 0)
            {
                return 0;
            }

            // When every type is requested, including the advanced-view bit, all six buttons are
            // enabled.
            if (objectType == possibleObjectTypes)
            {
                DSOP_SCOPE_FLAG flag = DSOP_SCOPE_FLAG_ALL_DEFAULT;
                withStartingScopeBitOn |= (uint)flag;
                return (UInt32)flag;
            }

            DSOP_SCOPE_FLAG scopeFlag = 0;

            // build the flags

            if ((objectTypeInScope & ObjectTypeUserPrincipals) != 0)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_USERS;

            // Either Groups or BuiltInGroups enables the single Groups button.
            if ((objectTypeInScope & ObjectTypeGroupPrincipals) != 0)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_GROUPS;

            if ((objectTypeInScope & ObjectType.Computers) == ObjectType.Computers)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_COMPUTERS;

            if ((objectTypeInScope & ObjectType.Contacts) == ObjectType.Contacts)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_CONTACTS;

            if ((objectTypeInScope & ObjectType.ServiceAccounts) == ObjectType.ServiceAccounts)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_SERVICE_ACCOUNTS;

            if ((objectTypeInScope & ObjectType.PasswordSettings) == ObjectType.PasswordSettings)
                scopeFlag |= DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_DEFAULT_FILTER_PASSWORDSETTINGS_OBJECTS;

            withStartingScopeBitOn =  (UInt32)(scopeFlag | DSOP_SCOPE_FLAG.DSOP_SCOPE_FLAG_STARTING_SCOPE); // starting scope must be selected

            return (UInt32)(scopeFlag);
        }

        /// <summary>
        /// Downlevel filters enable types by inclusion, except built-in groups, which are excluded
        /// when not requested.
        /// </summary>
        private static UInt32 CreateDownlevelFilterFlag(ObjectType allowedTypes)
        {
            DSOP_DOWNLEVEL_FILTER filterFlags = 0;

            if ((allowedTypes & ObjectType.Users) == ObjectType.Users)
                filterFlags |= DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_USERS;

            if ((allowedTypes & ObjectType.Groups) == ObjectType.Groups)
                filterFlags |= DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_GLOBAL_GROUPS |
                               DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_LOCAL_GROUPS;

            if ((allowedTypes & ObjectType.Computers) == ObjectType.Computers)
                filterFlags |= DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_COMPUTERS;

            // Inverted test: the exclude flag is added when BuiltInGroups is absent.
            if ((allowedTypes & ObjectType.BuiltInGroups) == 0) // exclude
                filterFlags |= DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_EXCLUDE_BUILTIN_GROUPS;

            if ((allowedTypes & ObjectType.WellKnownPrincipals) == ObjectType.WellKnownPrincipals)
                filterFlags |= DSOP_DOWNLEVEL_FILTER.DSOP_DOWNLEVEL_FILTER_ALL_WELLKNOWN_SIDS;

            return (UInt32)(filterFlags);
        }

        /// <summary>
        /// Uplevel filters; Groups expands to the three group kinds in both their distribution and
        /// security forms.
        /// </summary>
        private static UInt32 CreateUplevelFilterFlag(ObjectType allowedTypes)
        {
            DSOP_FILTER filterFlags = 0;

            if ((allowedTypes & ObjectType.Users) == ObjectType.Users)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_USERS;

            if ((allowedTypes & ObjectType.Groups) == ObjectType.Groups)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_UNIVERSAL_GROUPS_DL |
                                DSOP_FILTER.DSOP_FILTER_UNIVERSAL_GROUPS_SE |
                                DSOP_FILTER.DSOP_FILTER_GLOBAL_GROUPS_DL |
                                DSOP_FILTER.DSOP_FILTER_GLOBAL_GROUPS_SE |
                                DSOP_FILTER.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_DL |
                                DSOP_FILTER.DSOP_FILTER_DOMAIN_LOCAL_GROUPS_SE;

            if ((allowedTypes & ObjectType.Computers) == ObjectType.Computers)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_COMPUTERS;

            if ((allowedTypes & ObjectType.Contacts) == ObjectType.Contacts)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_CONTACTS;

            if ((allowedTypes & ObjectType.BuiltInGroups) == ObjectType.BuiltInGroups)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_BUILTIN_GROUPS;

            if ((allowedTypes & ObjectType.WellKnownPrincipals) == ObjectType.WellKnownPrincipals)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_WELL_KNOWN_PRINCIPALS;

            if ((allowedTypes & ObjectType.ServiceAccounts) == ObjectType.ServiceAccounts)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_SERVICE_ACCOUNTS;

            if ((allowedTypes & ObjectType.PasswordSettings) == ObjectType.PasswordSettings)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_PASSWORDSETTINGS_OBJECTS;

            // Advanced view has no button of its own; it only widens the uplevel filter.
            if ((allowedTypes & ObjectType.ShowInAdvancedViewOnly) == ObjectType.ShowInAdvancedViewOnly)
                filterFlags |= DSOP_FILTER.DSOP_FILTER_INCLUDE_ADVANCED_VIEW;

            return (UInt32)(filterFlags);
        }
    }
}
