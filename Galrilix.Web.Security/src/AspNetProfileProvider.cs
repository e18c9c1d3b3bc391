/*
 * Stores ASP.NET profile properties as one repository row per user and property, scoped to an
 * application record and reached through service proxies. Initialize must run first: it signs in
 * once, keeps the call context and application record in static members of
 * AspNetMembershipProvider that every other method reads, and seeds profile type records from the
 * web.config profile section. GetPropertyValues and SetPropertyValues map the settings framework's
 * values onto those rows and create rows for properties not yet stored. The query and delete
 * methods build token filter expressions on application, user and last access time, and count a
 * profile per distinct user ID rather than per row.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Diagnostics;
using System.Configuration;
using System.Configuration.Provider;
using System.Web.Profile;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Security.Permissions;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

using GarreLix.RDB.Data.MembershipPlus;

namespace Galrilix.Web.Security
{
    #region AspNetProfileProvider
    /// <summary>
    /// Holds no connection state of its own: the application record and call context live in static
    /// members of AspNetMembershipProvider, so every instance in the process sees the same values.
    /// </summary>
    public sealed class AspNetProfileProvider : ProfileProvider
    {
        #region Private Fields
        /// <summary>
        /// Generic text thrown as a ProviderException when WriteExceptionsToEventLog is on, so the
        /// caller gets none of the data source's detail.
        /// </summary>
        private string exceptionMessage            = "An exception occurred. Please check the event log.";

        /// <summary>
        /// Set in Initialize from config or from the application's virtual path, and used there as
        /// the name of the application record to find or create.
        /// </summary>
        private string pApplicationName;
        /// <summary>
        /// Stays false unless the writeExceptionsToEventLog attribute reads "true" in some letter
        /// case.
        /// </summary>
        private bool   pWriteExceptionsToEventLog;

        /// <summary>
        /// The preferable form of performing object model operations is by using a service proxy instead of instanciating the
        /// service implementation class directly.
        /// </summary>
        private AspNetMemberServiceProxy svc = new AspNetMemberServiceProxy();

        /// <summary>
        /// Reads and writes a static field of AspNetMembershipProvider, so the record Initialize
        /// sets here replaces the one the membership provider holds, and the reverse.
        /// </summary>
        private Application_ app {
            get { return AspNetMembershipProvider.app; }
            set { AspNetMembershipProvider.app = value; }
        }
        /// <summary>
        /// Shared signed-in call context; the methods below call CreateCopy on it and set their
        /// flags on the returned object rather than on this field. Any method that runs before a
        /// context has been set finds this null.
        /// </summary>
        private CallContext _cctx {
            get { return AspNetMembershipProvider._cctx; }
            set { AspNetMembershipProvider._cctx = value; }
        }

        #endregion # Private Fields


        #region Public Properties
        //
        // The ApplicationName property is used to differentiate profile for different applications in the data.
        //
        public override string ApplicationName {
            get { return pApplicationName; }
            // Changing the name after Initialize leaves app holding the record found for the
            // earlier name.
            set {  pApplicationName = value; }
        }


        //
        // WriteExceptionsToEventLog property.
        //
        public bool WriteExceptionsToEventLog {
            get { return pWriteExceptionsToEventLog; }
            set { pWriteExceptionsToEventLog = value; }
        }
        #endregion # Public Properties


        #region Public Methods
        /* The following methods are required by a ProfileProvider */


        #region Initialize Hook(s)
        //
        // System.Configuration.Provider.ProviderBase.Initialize Method
        //
        public override void Initialize(string name, NameValueCollection config) {
            if (config == null) throw new ArgumentNullException("config");

            // Supplies a default provider name, because ProviderBase.Initialize rejects a null or
            // empty name.
            if (name == null || name.Length == 0)
                name = "AspNetProfileServiceProvider";

            // Replaces a missing or empty description; the Remove before Add keeps the collection
            // from joining two values under the same key.
            if (String.IsNullOrEmpty(config["description"])) {
                config.Remove("description");
                config.Add("description", "Asp.Net Profile Service Provider");
            }

            // Initialize the abstract base class.
            base.Initialize(name, config);

            // A missing or whitespace-only applicationName falls back to the virtual path, for
            // example "/" for a site root.
            if (config["applicationName"] == null || config["applicationName"].Trim() == "")
                pApplicationName = HostingEnvironment.ApplicationVirtualPath;
            else
                pApplicationName = config["applicationName"];

            // Any other value, such as "yes", leaves logging off.
            if (config["writeExceptionsToEventLog"] != null)
                if (config["writeExceptionsToEventLog"].ToUpper() == "TRUE")
                    pWriteExceptionsToEventLog = true;

            CallContext ctx;
            // The lock serialises sign-in and the find-or-create of the application record for
            // every thread that locks AspNetMembershipProvider.syncRoot.
            lock (AspNetMembershipProvider.syncRoot) {
                // Signs in only when no context exists yet; a context already left by the
                // membership provider is reused as it is.
                if (_cctx == null)
                    _cctx = svc.SignInService(new CallContext(), null);
                // OverrideExisting and DirectDataAccess are set on the object CreateCopy returns,
                // and that object serves the application and type writes in the rest of
                // Initialize.
                ctx = _cctx.CreateCopy();
                ctx.OverrideExisting = true;
                ctx.DirectDataAccess = true;
            
                Application_ServiceProxy aspSvc = new Application_ServiceProxy();
                // Looks the application up by name; when several records come back the first one
                // is used.
                List<Application_> ents = aspSvc.LoadEntityByNature(ctx, ApplicationName);
                if (ents == null || ents.Count == 0) {
                    // No record yet, so one is inserted with only its Name set.
                    var ufcr = aspSvc.AddOrUpdateEntities(ctx, new Application_Set(),
                        new Application_[] {new Application_() { Name = ApplicationName}});
                    // Accepts the insert only when exactly one changed entity comes back with a
                    // status that IsValidUpdate accepts; otherwise app becomes null and the check
                    // below throws.
                    app = (ufcr.ChangedEntities.Length == 1 && AspNetMembershipProvider.IsValidUpdate(ufcr.ChangedEntities[0].OpStatus)) ?
                        ufcr.ChangedEntities[0].UpdatedItem : null;
                }
                else
                    app = ents[0];
            }

            // Stops initialization when the application could be neither found nor created, since
            // every later query filters on app.ID.
            if (app == null)
                throw (new Exception("User Profile provider initialization failed."));


            //예) AspNet_UserProfile 의  PropertyNames 의 자료 형식을 분석해 AspNet_ProfileType 테이블의 내용을 초기화한다
            //
            Configuration cfg = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
            // Reads the profile section of the application's own web.config to learn the CLR type
            // and serialization mode of each declared property.
            var sec = cfg.GetSection("system.web/profile") as ProfileSection;
            var ppsc = sec.PropertySettings;
            List<UserProfileType> allPropTypes = new List<UserProfileType>();
            // Top-level properties come first; properties inside groups get the same treatment in
            // the next loop.
            foreach (ProfilePropertySettings pps in ppsc) {
                UserProfileType upt = new UserProfileType();
                // Simple names such as "int" become full names such as "System.Int32" through
                // GetTypeFromSimpleName.
                upt.ClrType = GetTypeFromSimpleName(pps.Type).FullName;
                // ProviderSpecific is recorded as "String", the same name GetPropertyValues and
                // SetPropertyValues use when they look up the type of such a property.
                if (pps.SerializeAs == SerializationMode.ProviderSpecific)
                    upt.SerializeType = SerializationMode.String.ToString();
                else
                    upt.SerializeType = pps.SerializeAs.ToString();

                // Keeps one entry per pair of CLR type and serialization name, so ten string
                // properties serialized as String yield a single entry.
                if (allPropTypes.Count == 0 || !allPropTypes.Where(d => d.SerializeType == upt.SerializeType && d.ClrType == upt.ClrType).Any())
                    allPropTypes.Add(upt);
            }
            // Same mapping and de-duplication for properties inside profile groups; the list is
            // shared, so a pair already seen at the top level is not added again.
            foreach (ProfileGroupSettings pgs in ppsc.GroupSettings) {
                foreach (ProfilePropertySettings pps in pgs.PropertySettings) {
                    UserProfileType upt = new UserProfileType();
                    upt.ClrType = GetTypeFromSimpleName(pps.Type).FullName;
                    if (pps.SerializeAs == SerializationMode.ProviderSpecific)
                        upt.SerializeType = SerializationMode.String.ToString();
                    else
                        upt.SerializeType = pps.SerializeAs.ToString();

                    if (allPropTypes.Count == 0 || !allPropTypes.Where(d => d.SerializeType == upt.SerializeType && d.ClrType == upt.ClrType).Any())
                        allPropTypes.Add(upt);
                }
            }

            // AspNet_ProfileType 기반 테이블의 내용을 초기화한다
            if (allPropTypes.Count > 0) {
                // Drops the pairs that already have a type record, so that only the missing ones
                // are inserted.
                var profTypSvc = new UserProfileTypeServiceProxy();
                var c = allPropTypes.Count;
                var j = 0;
                // The loop runs once per original entry while j tracks the position in the
                // shrinking list. With three entries where only the second is stored: i=0 keeps
                // the first (j=1), i=1 removes the second (j stays 1), and i=2 checks the former
                // third at index 1 and keeps it, leaving two to insert.
                for (var i = 0; i < c; i++) {
                    var typData = profTypSvc.LoadEntityByNature(ctx, allPropTypes[j].ClrType, null, allPropTypes[j].SerializeType);
                    if (typData != null && typData.Count > 0)
                        allPropTypes.RemoveAt(j);
                    else
                        j++;
                }
                if (allPropTypes.Count > 0) {
                    // One batch insert of the type records still missing.
                    profTypSvc.AddOrUpdateEntities(ctx, new UserProfileTypeSet(), allPropTypes.ToArray());
                }
            }
        }
        #endregion # Initialize Hook


        #region 서비스 메서드들
        //
        // System.Configuration.SettingsProvider.GetPropertyValues
        //
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection ppc) {
            // Reads the two keys the profile system puts into the settings context; the bool
            // unboxing throws if IsAuthenticated is absent.
            string UserName = (string)context["UserName"];
            bool IsAuthenticated = (bool)context["IsAuthenticated"];

            // Result collection; inside this method this local hides the svc proxy field.
            SettingsPropertyValueCollection svc = new SettingsPropertyValueCollection();
            // Depends on the context set up in Initialize; CreateCopy cannot be called while _cctx
            // is still null.
            var ctx = _cctx.CreateCopy();
            ctx.OverrideExisting = true;
            
            try {
                // Anonymous callers get no user, and their rows are matched by a null user ID, so
                // every anonymous request reads the same rows for this application.
                User usr = IsAuthenticated ? findUser(UserName) : null;

                var profTypSvc = new UserProfileTypeServiceProxy();
                var profNfoSvc = new UserProfileServiceProxy();

                List<UserProfile> readProfNfos = new List<UserProfile>();
                List<UserProfile> newProfNfos = new List<UserProfile>();

                // Selects every row of this application and user, with no type constraint.
                var cons = new UserProfileSetConstraints() {
                    ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID },    
                    TypeIDWrap = null,
                    UserIDWrap = new ForeignKeyData<string>() { KeyValue = (usr == null ? null : usr.ID) }
                };

                var profInfos = profNfoSvc.ConstraintQuery(ctx, new UserProfileSet(), cons, null);
                // For each requested property, searches the loaded rows linearly by property name
                // and uses the first row with that name.
                foreach (SettingsProperty prpFromSS in ppc) {
                    bool found = false; // 로딩된 프로파일 정보에서 세팅 속성 레코드 찾기
                    if (profInfos != null) {  //황당함. 기존 Membership Provider 는 Null 이 아닌 빈 목록을 리턴하지만 Profile Provider 는 Null 을 반환함.
                        foreach (var profNfo in profInfos) {  // 프로파일 정보에서 레코드 찾아 세팅
                            if (prpFromSS.Name == profNfo.PropName) { // 세팅 속성 레코드 찾았음!!
                                SettingsPropertyValue spv = new SettingsPropertyValue(prpFromSS);

                                // Values are loaded lazily: the string column or the binary column
                                // is fetched by row ID only when the row came back without it, and
                                // the Loaded flag prevents a second fetch.
                                switch (prpFromSS.SerializeAs) {
                                    case SettingsSerializeAs.String:
                                    case SettingsSerializeAs.Xml:
                                        if (!profNfo.IsStringValueLoaded) {
                                            profNfo.StringValue = profNfoSvc.LoadEntityStringValue(ctx, profNfo.ID);
                                            profNfo.IsStringValueLoaded = true;
                                        }
                                        spv.SerializedValue = profNfo.StringValue;
                                        break;
                                    case SettingsSerializeAs.Binary:
                                        if (!profNfo.IsBinaryValueLoaded) {
                                            profNfo.BinaryValue = profNfoSvc.LoadEntityBinaryValue(ctx, profNfo.ID);
                                            profNfo.IsBinaryValueLoaded = true;
                                        }
                                        spv.SerializedValue = profNfo.BinaryValue;
                                        break;
                                }
                                svc.Add(spv);

                                // Rows that were read are collected so that their access times can
                                // be saved in one batch after the loop.
                                readProfNfos.Add(profNfo);

                                // Reading updates only the access time; LastUpdateTime keeps its
                                // stored value.
                                profNfo.LastAccessTime = DateTime.UtcNow;
                                profNfo.IsLastAccessTimeModified = true;

                                found = true;

                                break;
                            }
                        }
                    }

                    // No stored row, so one is built and the property exists in the repository
                    // from this call on.
                    if (!found) { // 레코드를 못찾음 -> 이제 새로 생성해야 함.
                        // ProviderSpecific is looked up as "String", the same name Initialize
                        // stores.
                        var typ = (prpFromSS.SerializeAs == SettingsSerializeAs.ProviderSpecific) ?
                            SerializationMode.String.ToString() : prpFromSS.SerializeAs.ToString();
                        // Reuses the type record for this CLR type and serialization name when one
                        // is found; otherwise a new, unsaved type object is attached to the row
                        // through UserProfileTypeRef.
                        var loadedPropTypes = profTypSvc.LoadEntityByNature(ctx, prpFromSS.PropertyType.FullName, null, typ);
                        UserProfileType profTyp;
                        if (loadedPropTypes != null && loadedPropTypes.Count > 0)
                            profTyp = loadedPropTypes[0];
                        else {
                            profTyp = new UserProfileType();
                            profTyp.ClrType = prpFromSS.PropertyType.FullName;
                            profTyp.SerializeType = typ;
                            profTyp.SerializationProvider = null;
                        }
                        UserProfile profInfo = new UserProfile();
                        profInfo.PropName = prpFromSS.Name;
                        profInfo.ApplicationID = app.ID;
                        profInfo.UserID = (usr == null ? null : usr.ID);
                        profInfo.TypeID = profTyp.ID;
                        profInfo.UserProfileTypeRef = profTyp;
                        // Both times start out equal, so a row created now reads as accessed and
                        // updated at the same instant.
                        profInfo.LastAccessTime = DateTime.UtcNow;
                        profInfo.LastUpdateTime = profInfo.LastAccessTime;

                        newProfNfos.Add(profInfo);

                        SettingsPropertyValue spv = new SettingsPropertyValue(prpFromSS);

                        // The new row carries no value yet, so the returned SerializedValue is the
                        // row's unset StringValue or BinaryValue; ProviderSpecific falls to the
                        // default branch and reads StringValue.
                        switch (prpFromSS.SerializeAs) {
                            case SettingsSerializeAs.String:
                            case SettingsSerializeAs.Xml:
                                spv.SerializedValue = profInfo.StringValue;
                                break;
                            case SettingsSerializeAs.Binary:
                                spv.SerializedValue = profInfo.BinaryValue;
                                break;
                            default:
                                spv.SerializedValue = profInfo.StringValue;
                                break;
                        }
                        svc.Add(spv);
                    }
                }

                // 새로 생성되거나 수정할 필요가 있는 프로파일 정보 레코드는 즉시 갱신해야 함.
                if (newProfNfos.Count > 0)
                    profNfoSvc.AddOrUpdateEntities(ctx, new UserProfileSet(), newProfNfos.ToArray());

                // AspNet_Profile 테이블의 속성 중 LastActivityDate 와 LastUpdatedDate 의 갱신은 원래의 SPROC 에 의존하는 방식임.
                // 갱신빈도가 높으며, 시간의 정렬이 정밀할 필요없음.
                if (readProfNfos.Count > 0)
                    profNfoSvc.EnqueueNewOrUpdateEntities(ctx, new UserProfileSet(), readProfNfos.ToArray());
            }
            catch (Exception e) {
                // Rethrows whatever the proxies raised; unlike the delete and query methods, this
                // path does not consult WriteExceptionsToEventLog.
                throw e;
            }

            // Holds one value for each entry of ppc, whether its row was found or newly created.
            return svc;
        }  // end-of-GetPropertyValues


        // System.Configuration.SettingsProvider.SetPropertyValues
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection ppvc) {
            // Uses the same context keys and user lookup as GetPropertyValues, so writes land on
            // the rows that reads would find.
            string UserName = (string)context["UserName"];
            bool IsAuthenticated = (bool)context["IsAuthenticated"];

            var ctx = _cctx.CreateCopy();
            ctx.OverrideExisting = true;

            try {
                User usr = IsAuthenticated ? findUser(UserName) : null;

                var profTypSvc = new UserProfileTypeServiceProxy();
                var profNfoSvc = new UserProfileServiceProxy();

                var cons = new UserProfileSetConstraints() {
                    ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID },
                    TypeIDWrap = null, // not supplied
                    UserIDWrap = new ForeignKeyData<string>() { KeyValue = (usr == null ? null : usr.ID) }
                };
                // Loads all of this user's rows once; null means the user has none yet.
                var profInfos = profNfoSvc.ConstraintQuery(ctx, new UserProfileSet(), cons, null);
                List<UserProfile> currentProfInfos = new List<UserProfile>();
                List<SettingsPropertyValue> restOfpvs = new List<SettingsPropertyValue>();
                List<UserProfile> newProfInfos = new List<UserProfile>();
                // Starts with every dirty value. The matching step below removes those that
                // already have a row, leaving only the ones that need a new row.
                foreach (SettingsPropertyValue ppv in ppvc) {
                    if (ppv.IsDirty)
                        restOfpvs.Add(ppv);
                }

                if (profInfos != null) { // 이미 프로파일이 있는 경우! 업데이트만 하면 된다.
                    foreach (SettingsPropertyValue prop in ppvc) {
                        if (prop.IsDirty) {
                            // Updates the first row with the property's name and then leaves the
                            // inner loop, so any later row with the same name stays untouched.
                            foreach (var nfo in profInfos.Where(d => d.PropName == prop.Property.Name)) {
                                // A row keeps only one value column: Binary clears StringValue and
                                // stores the byte array, while String and Xml clear BinaryValue.
                                // Both columns are flagged as modified and loaded, so the cleared
                                // column is written as well and a later read does not fetch it
                                // again.
                                switch (prop.Property.SerializeAs) {
                                    case SettingsSerializeAs.Binary:
                                        nfo.StringValue = null;
                                        nfo.IsStringValueModified = true;
                                        nfo.IsStringValueLoaded = true;
                                        // The cast throws when a Binary property's serialized
                                        // value is not a byte array.
                                        nfo.BinaryValue = (prop.SerializedValue == null) ? null : (Byte[])prop.SerializedValue;
                                        nfo.IsBinaryValueModified = true;
                                        nfo.IsBinaryValueLoaded = true;
                                        break;
                                    case SettingsSerializeAs.String:
                                    case SettingsSerializeAs.Xml:
                                        // The "as string" conversion turns a non-string serialized
                                        // value into null instead of throwing.
                                        nfo.StringValue = (prop.SerializedValue == null) ? null : prop.SerializedValue as string;
                                        nfo.IsStringValueModified = true;
                                        nfo.IsStringValueLoaded = true;
                                        nfo.BinaryValue = null;
                                        nfo.IsBinaryValueModified = true;
                                        nfo.IsBinaryValueLoaded = true;
                                        break;
                                }
                                currentProfInfos.Add(nfo);

                                // A write sets the access time and the update time to the same
                                // instant.
                                nfo.LastAccessTime = DateTime.UtcNow;
                                nfo.IsLastAccessTimeModified = true;
                                nfo.LastUpdateTime = nfo.LastAccessTime;
                                nfo.IsLastUpdateTimeModified = true;

                                // Removing the handled value is what keeps restOfpvs down to dirty
                                // properties that have no stored row.
                                restOfpvs.Remove(prop);
                                break; // 이제 사용자가 정의한 프로파일의 속성을 기존 프로파일에서 찾았으므로 루프를 깬다
                            }
                        }
                    }
                }

                // restOfpvs 리스트에는 ppvc 속성 중 AspNetD_Profile 에 레코드가 없는 것들이다. 
                // 새로운 프로파일 속성 레코드를 생성하는 코드
                foreach (SettingsPropertyValue prop in restOfpvs) {
                    // Builds a new row for each dirty value that had no stored row.
                    var nfo = new UserProfile();
                    // ProviderSpecific maps to "String" here too, the name that Initialize and
                    // GetPropertyValues use.
                    var typ = (prop.Property.SerializeAs == SettingsSerializeAs.ProviderSpecific) ?
                        Enum.GetName(typeof(SerializationMode), SerializationMode.String) : prop.Property.SerializeAs.ToString();
                    var loadedPropTyps = profTypSvc.LoadEntityByNature(ctx, prop.Property.PropertyType.FullName, null, typ);
                    // An existing type record is linked by TypeID; a missing one becomes a new
                    // type object linked through UserProfileTypeRef instead.
                    UserProfileType profTyp = (loadedPropTyps != null && loadedPropTyps.Count > 0) ? loadedPropTyps[0] : null;
                    if (profTyp == null) {
                        profTyp = new UserProfileType();
                        profTyp.SerializeType = typ;
                        profTyp.ClrType = prop.Property.PropertyType.FullName;
                        nfo.UserProfileTypeRef = profTyp;
                    } else
                        nfo.TypeID = profTyp.ID;

                    nfo.ApplicationID = app.ID;
                    nfo.UserID = (usr == null ? null : usr.ID);
                    nfo.PropName = prop.Property.Name;

                    // Applies the same single-column rule as for existing rows, with
                    // ProviderSpecific stored as a string.
                    switch (prop.Property.SerializeAs) {
                        case SettingsSerializeAs.Binary:
                            nfo.StringValue = null;
                            nfo.IsStringValueModified = true;
                            nfo.IsStringValueLoaded = true;
                            nfo.BinaryValue = (prop.SerializedValue == null) ? null : (Byte[])prop.SerializedValue;
                            nfo.IsBinaryValueModified = true;
                            nfo.IsBinaryValueLoaded = true;
                            break;
                        case SettingsSerializeAs.String:
                        case SettingsSerializeAs.Xml:
                        case SettingsSerializeAs.ProviderSpecific:
                            nfo.StringValue = (prop.SerializedValue == null) ? null : prop.SerializedValue as string;
                            nfo.IsStringValueModified = true;
                            nfo.IsStringValueLoaded = true;
                            nfo.BinaryValue = null;
                            nfo.IsBinaryValueModified = true;
                            nfo.IsBinaryValueLoaded = true;
                            break;
                    }
                    nfo.LastAccessTime = DateTime.UtcNow;
                    nfo.IsLastAccessTimeModified = true;
                    nfo.LastUpdateTime = nfo.LastAccessTime;
                    nfo.IsLastUpdateTimeModified = true;

                    newProfInfos.Add(nfo);
                }

                // One set object serves both calls: new rows go through AddOrUpdateEntities, while
                // changed existing rows go through EnqueueNewOrUpdateEntities.
                var profNfoSet = new UserProfileSet();
                if (newProfInfos.Count > 0) { // 새로운 속성에 대한 레코드 갱신
                    profNfoSvc.AddOrUpdateEntities(ctx, profNfoSet, newProfInfos.ToArray());
                }
                if (currentProfInfos.Count > 0) { // 수정된(Dirty) 속성에 대한 레코드 갱신
                    profNfoSvc.EnqueueNewOrUpdateEntities(ctx, profNfoSet, currentProfInfos.ToArray());
                }
            }
            catch (Exception e) {
                // Rethrows without consulting WriteExceptionsToEventLog, as GetPropertyValues
                // does.
                throw e;
            }
        }   // end-of-SetPropertyValues
        #endregion Service Methods


        /* The following methods are required by ProfileProvider */


        #region Helper Methods
        // DeleteProfiles, DeleteInactiveProfiles and GetNumberOfInactiveProfiles need to call the private GetProfileInfo method
        // that returns a ProfileInfoCollection so that it can get the specific information needed for each method.
        //
        // DeleteProfiles
        //
        // System.Configuration.Provider.ProviderBase.DeleteProfiles(ProfileInfoCollection profiles)
        //
        public override int DeleteProfiles(ProfileInfoCollection profiles) {
            List<string> usernames = new List<string>();
            // Collects the user names from the collection, and the count comes from the string
            // overload.
            foreach (ProfileInfo profile in profiles) usernames.Add(profile.UserName);
            return DeleteProfiles(usernames.ToArray());
        }


        //
        // System.Configuration.Provider.ProviderBase.DeleteProfiles(String[] usernames)
        //
        public override int DeleteProfiles(string[] usernames) {
            // Relies on the shared context from Initialize, like every data method here.
            var ctx = _cctx.CreateCopy();
            int deleteCount = 0;

            try {
                var usrSvc = new UserServiceProxy();
                var profSvc = new UserProfileServiceProxy();

                var ents = new List<UserProfile>();
                var typ = new UserProfileSet();

                bool anon_deleted = false; // 2011-08-21 Made it Asp.Net's Default Behavior
                // Names already handled are skipped, so a name that appears more than once is
                // queried and counted once.
                var toDeleted = new Dictionary<string, bool>();
                foreach (string username in usernames) {
                    // A null name always passes this check and stands for the anonymous profiles.
                    if (username == null || !toDeleted.ContainsKey(username)) {
                        // Only names that resolve to a user are deleted and counted; an unknown
                        // name adds nothing to the result.
                        var usr = findUser(username);
                        if (usr != null) {
                            var cons1 = new UserProfileSetConstraints() {
                                ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID },
                                TypeIDWrap = null,
                                UserIDWrap = new ForeignKeyData<string>() { KeyValue = usr.ID }
                            };
                            var nfos = profSvc.ConstraintQuery(ctx, typ, cons1, null);
                            foreach (var nfo in nfos)
                                ents.Add(nfo);
                            // Counts the user even when no profile rows were found for them.
                            ++deleteCount;
                            toDeleted.Add(username, true);
                        } else if (username == null && !anon_deleted) {
                            var cons2 = new UserProfileSetConstraints() {
                                ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID },
                                TypeIDWrap = null,
                                UserIDWrap = new ForeignKeyData<string>() { KeyValue = null }
                            };
                            var nfos = profSvc.ConstraintQuery(ctx, typ, cons2, null);
                            foreach (var nfo in nfos)
                                ents.Add(nfo);                           
                            ++deleteCount;
                            anon_deleted = true; // 중복해서 계산되는 문제를 해결.
                        }
                    }
                }
                // All gathered rows are removed in one call at the end, so an exception during the
                // lookups leaves every profile in place.
                if (ents.Count > 0)
                    profSvc.DeleteEntities(ctx, typ, ents.ToArray());
            }
            catch (Exception e) {
                // With logging on, the caller gets only the generic message while the action name
                // goes to trace output; with logging off, the caught exception is rethrown.
                if (WriteExceptionsToEventLog) {
                    WriteToEventLog(e, "DeleteProfiles(ProfileInfoCollection)");
                    throw new ProviderException(exceptionMessage);
                } else {
                    throw e;
                }
            }

            // The number of profiles removed, counted per user and not per row.
            return deleteCount;
        }  // end-of-DeleteProfiles



        //
        // System.Configuration.Provider.ProviderBase.DeleteInactiveProfiles
        //
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) {
            var ctx = _cctx.CreateCopy();

            try {
                var profSvc = new UserProfileServiceProxy();

                var ents = new List<UserProfile>();
                var typ = new UserProfileSet();
                // Builds the filter as a token list: the application ID first, then an optional
                // user ID null test, then LastAccessTime at or before the cutoff.
                // ProfileAuthenticationOption.All adds no user ID condition.
                var qexpr = new QueryExpresion();
                qexpr.OrderTks = new List<QToken>(new QToken[] { new QToken() { TkName = "PropName" } });
                qexpr.FilterTks = new List<QToken>(new QToken[] {
                        new QToken() { TkName = "ApplicationID" }, new QToken() { TkName = "==" }, new QToken() { TkName = "\"" + app.ID + "\"" },
                    });
                if (authenticationOption == ProfileAuthenticationOption.Anonymous)
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&" },
                        new QToken() { TkName = "UserID" }, new QToken() { TkName = "is null"}
                    });
                else if (authenticationOption == ProfileAuthenticationOption.Authenticated)
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&"},
                        new QToken() { TkName = "UserID" }, new QToken() { TkName = "is not null" }
                    });
                // The proxy field formats the cutoff as a UTC repository date; because the test is
                // <=, a row accessed exactly at the cutoff counts as inactive.
                qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&" }, 
                    new QToken() { TkName = "LastAccessTime"}, new QToken() { TkName = "<="}, new QToken() { TkName = svc.FormatRepoDateTime(userInactiveSinceDate, "Utc") }
                });
                // Each row is judged on its own, so a user can lose some properties while keeping
                // others that were accessed later.
                var deleted = profSvc.QueryDatabase(ctx, typ, qexpr);
                foreach (var d in deleted)
                    ents.Add(d);
                if (ents.Count > 0)
                    profSvc.DeleteEntities(ctx, typ, ents.ToArray());

                // Counts the distinct user IDs among the deleted rows. For example, five rows from
                // two users plus three anonymous rows give 3, because all anonymous rows share the
                // null ID.
                return ents.Select(ent => ent.UserID).Distinct().Count();
            }
            catch (Exception e) {
                if (WriteExceptionsToEventLog) {
                    WriteToEventLog(e, "DeleteInactiveProfiles");
                    throw new ProviderException(exceptionMessage);
                }
                else {
                    throw e;
                }
            }
        }  // end-of-DeleteInactiveProfiles



        //
        // System.Configuration.Provider.ProviderBase.FindProfilesByUserName
        //
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption,
            string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) {
            // Validates the paging arguments before the shared query; usernameToMatch becomes a
            // contains filter on the user name.
            CheckParameters(pageIndex, pageSize);
            return GetProfileInfo(authenticationOption, usernameToMatch, null,
                                  pageIndex, pageSize, out totalRecords);
        }



        //
        // System.Configuration.Provider.ProviderBase.FindInactiveProfilesByUserName
        //
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption,
            string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) {
            CheckParameters(pageIndex, pageSize);
            // Applies both the name filter and the inactivity cutoff.
            return GetProfileInfo(authenticationOption, usernameToMatch, userInactiveSinceDate,
                                  pageIndex, pageSize, out totalRecords);
        }



        //
        // System.Configuration.Provider.ProviderBase.GetAllProfiles
        //
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption,
            int pageIndex, int pageSize, out int totalRecords) {
            CheckParameters(pageIndex, pageSize);
            // Passes neither a name nor a date, so every profile that matches the option is
            // listed.
            return GetProfileInfo(authenticationOption, null, null, pageIndex, pageSize, out totalRecords);
        }



        //
        // System.Configuration.Provider.ProviderBase.GetAllInactiveProfiles
        //
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption,
            DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) {
            CheckParameters(pageIndex, pageSize);
            // Applies only the inactivity cutoff and the authentication option.
            return GetProfileInfo(authenticationOption, null, userInactiveSinceDate,
                                  pageIndex, pageSize, out totalRecords);
        }



        //
        // System.Configuration.Provider.ProviderBase.GetNumberOfInactiveProfiles
        //
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption,
            DateTime userInactiveSinceDate) {
            int totalRecords = 0;
            // Skips CheckParameters because a page size of 0 would fail it; Take(0) returns no
            // entries, and only totalRecords is used.
            GetProfileInfo(authenticationOption, null, userInactiveSinceDate,
                           0, 0, out totalRecords);
            return totalRecords;
        }
        #endregion # Helper Methods 
        #endregion # Public Methods


        #region Private Methods
        /// <summary>
        /// Throws ArgumentException for a negative page index or a page size below one; index 0 is
        /// the first page.
        /// </summary>
        private void CheckParameters(int pageIndex, int pageSize) {
            if (pageIndex < 0) {
                throw new ArgumentException("Page index must 0 or greater.");
            }

            if (pageSize < 1) {
                throw new ArgumentException("Page size must be greater than 0.");
            }
        }


        // GetProfileInfo
        //   Retrieves profile information for profiles in the AspNet_Profile
        //   table and populates a ProfileInfoCollection with the profile data.
        //   Specific information to retrieve is specified using the
        //   ProfileAuthenticationOption, username, and userInactiveSinceDate
        //   parameters.
        //
        private ProfileInfoCollection GetProfileInfo(ProfileAuthenticationOption authenticationOption,
            string usernameToMatch, object userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) {
            // Shared by the find, list and count methods; a null name or a null date leaves that
            // filter out.
            var ctx = _cctx.CreateCopy();

            try {
                var profSvc = new UserProfileServiceProxy();
                var nfoSet = new UserProfileSet();
                var qexpr = new QueryExpresion();
                qexpr.OrderTks = new List<QToken>(new QToken[] { new QToken() { TkName = "PropName" } });
                qexpr.FilterTks = new List<QToken>(new QToken[] {
                        new QToken() { TkName = "ApplicationID" }, new QToken() { TkName = "==" }, new QToken() { TkName = "\"" + app.ID + "\"" },
                    });
                if (authenticationOption == ProfileAuthenticationOption.Anonymous)
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&" },
                        new QToken() { TkName = "UserID" }, new QToken() { TkName = "is null"}
                    });
                else if (authenticationOption == ProfileAuthenticationOption.Authenticated)
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&"},
                        new QToken() { TkName = "UserID" }, new QToken() { TkName = "is not null" }
                    });
                // Matches user names that contain the given text, reached through the row's
                // UserRef; FormatRepoString prepares the literal.
                if (usernameToMatch != null) {
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&"},
                        new QToken() { TkName = "UserRef."}, new QToken() { TkName = "Username"},
                        new QToken() { TkName = "contains" }, new QToken() { TkName = svc.FormatRepoString(usernameToMatch) }
                    });
                }
                // The cutoff arrives as an object holding a boxed DateTime, so null can mean no
                // cutoff.
                if (userInactiveSinceDate != null) {
                    qexpr.FilterTks.AddRange(new QToken[] { new QToken() {TkName = "&&" }, 
                        new QToken() { TkName = "LastAccessTime"}, new QToken() { TkName = "<="}, new QToken() { TkName = svc.FormatRepoDateTime((DateTime)userInactiveSinceDate, "Utc") }
                    });
                }

                // a user has a row for each property: the user, not the row, is the profile that is counted and paged
                var users = profSvc.QueryDatabase(ctx, nfoSet, qexpr).GroupBy(prof => prof.UserID).ToList();
                // totalRecords counts users, not rows, and is computed before paging, so it covers
                // every match.
                totalRecords = users.Count;

                ProfileInfoCollection nfos = new ProfileInfoCollection();

                ProfileInfo profInfo;
                // Skip and Take work on users: page 2 with size 10 skips 20 users and returns up
                // to 10. The first row of each group stands for its user, and GroupBy keeps the
                // groups in the order their first rows came back.
                foreach (var prof in users.Skip(pageIndex * pageSize).Take(pageSize).Select(user => user.First())) {
                    // Loads the user so its name can be read; a row with no user becomes an
                    // anonymous profile named "anonymous".
                    prof.LoadUserRef();
                    // Missing times become DateTime.MinValue, and the size is reported as -1
                    // because no size is computed.
                    profInfo = new ProfileInfo((prof.UserRef == null ? "anonymous" : prof.UserRef.Username),
                        (prof.UserRef == null ? true : false), (prof.LastAccessTime == null ? DateTime.MinValue : prof.LastAccessTime.Value),
                            (prof.LastUpdateTime == null ? DateTime.MinValue : prof.LastUpdateTime.Value), -1);
                    nfos.Add(profInfo);
                }

                return nfos;
            }
            catch (Exception e) {
                // With logging on, the caller gets only the generic message; otherwise the caught
                // exception is rethrown.
                if (WriteExceptionsToEventLog) {
                    WriteToEventLog(e, "DeleteInactiveProfiles");
                    throw new ProviderException(exceptionMessage);
                } else {
                    throw e;
                }
            }
        }  // end-of-GetProfileInfo


        // findUser
        //   repository 로 부터 사용자 정보를 읽어온다
        //
        private User findUser(string name) {
            // Returns the first user that LoadEntityByNature finds for the name, or null when it
            // finds none; callers treat null as no such user.
            var ctx = _cctx.CreateCopy();

            var usrSvc = new UserServiceProxy();
            var usrList = usrSvc.LoadEntityByNature(ctx, name);
            if (usrList == null || usrList.Count == 0)
                return (null);
            else
                return (usrList[0]);
        }  // end-of-findUser


        // WriteToEventLog
        //   A helper function that writes exception detail to the trace output. Exceptions
        //   are written there as a security measure to avoid private database
        //   details from being returned to the browser. If a method does not return a status
        //   or boolean indicating the action succeeded or failed, a generic exception is also 
        //   thrown by the caller.
        //
        private void WriteToEventLog(Exception e, String action) {
            // The message holds fixed text and the action name, and Trace.Write sends it to the
            // configured trace listeners.
            String message = "An exception occurred communicating with the data source.\n\n";
            message   += "Action: " + action;

            Trace.Write(message);
        }  // end-of-WriteToEventLog


        //
        // GetTypeFromSimpleName
        //   Given a simple type name returns a .Net Type, eg boolean => System.Boolean.
        //
        private Type GetTypeFromSimpleName(string typeName) {
            if (typeName == null) throw new ArgumentNullException("typeName");
            
            // Strips one "[]" and one "?" before matching, then adds them back to the resolved
            // full name: "int[]" gives "System.Int32[]", and "int?" gives
            // "System.Nullable`1[System.Int32]".
            bool isArray  = false;
            bool isNullable = false;
            if (typeName.IndexOf("[]") != -1) { // arrary
                isArray = true;
                typeName = typeName.Remove(typeName.IndexOf("[]"), 2);
            }
            if (typeName.IndexOf("?") != -1) {
                isNullable = true;
                typeName = typeName.Remove(typeName.IndexOf("?"), 1);
            }

            // Matching ignores case, so "Int32" and "INT" both resolve to System.Int32.
            typeName = typeName.ToLower();
            string fromName = null;
            // C# keywords such as "long" and CLR short names such as "int64" map to the same full
            // name.
            switch (typeName) {
                case "bool":
                case "boolean":
                    fromName = "System.Boolean";
                    break;
                case "byte":
                    fromName = "System.Byte";
                    break;
                case "char":
                    fromName = "System.Char";
                    break;
                case "datetime":
                    fromName = "System.DateTime";
                    break;
                case "datetimeoffset":
                    fromName = "System.DateTimeOffset";
                    break;
                case "decimal":
                    fromName = "System.Decimal";
                    break;
                case "double":
                    fromName = "System.Double";
                    break;
                case "float":
                    fromName = "System.Single";
                    break;
                case "int16":
                case "short":
                    fromName = "System.Int16";
                    break;
                case "int32":
                case "int":
                    fromName = "System.Int32";
                    break;
                case "int64":
                case "long":
                    fromName = "System.Int64";
                    break;
                case "object":
                    fromName = "System.Object";
                    break;
                case "sbyte":
                    fromName = "System.SByte";
                    break;
                case "string":
                    fromName = "System.String";
                    break;
                case "timespan":
                    fromName = "System.TimeSpan";
                    break;
                case "uint16":
                case "ushort":
                    fromName = "System.UInt16";
                    break;
                case "uint32":
                case "uint":
                    fromName = "System.UInt32";
                    break;
                case "uint64":
                case "ulong":
                    fromName = "System.UInt64";
                    break;
            }

            // A name missing from the table, such as a full type name, is passed on to
            // Type.GetType lowercased and without the suffix that was stripped.
            if (fromName != null) {
                if (isArray)
                    fromName += "[]";
                if (isNullable)
                    fromName = "System.Nullable`1[" + fromName + "]";
            } else
                fromName = typeName;

            return Type.GetType(fromName);
        }   // end-of-GetTypeFromSimpleName
        #endregion # Private Methods
    }
    #endregion # AspNetProfileProvider
}
