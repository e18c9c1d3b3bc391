/*
 * Implements an ASP.NET membership provider that keeps users, per-application memberships,
 * profiles and role links in a data service reached through service proxies. Initialize must run
 * first: it reads the provider settings, signs in once to get a shared static call context, reads
 * the machine key, and loads or creates the application row kept in the static app field. Each
 * data operation then works on its own copy of that context, loads User and UserAppMember
 * entities, applies the membership rules, and either writes changes with AddOrUpdateEntities or
 * queues them with EnqueueNewOrUpdateEntities. Passwords and answers go through EncodePassword,
 * CheckPassword and UnEncodePassword, and failed attempts feed UpdateFailureCount, which can lock
 * a membership. Most operations trace errors and, when WriteExceptionsToEventLog is set, replace
 * them with a generic ProviderException.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Security;
using GarreLix.RDB.Data.MembershipPlus;
using Trace = System.Diagnostics.Trace;

#endregion

namespace Galrilix.Web.Security
{
    /// <summary>
    /// Sealed provider whose settings live in instance fields, while the signed-in context and the
    /// application row are static. Every instance in the process therefore shares the values set by
    /// the most recent Initialize.
    /// </summary>
    public sealed class AspNetMembershipProvider : MembershipProvider
    {
        #region member variables

        /// <summary>
        /// Application row for ApplicationName, set under syncRoot by Initialize. Its ID scopes
        /// every membership, profile and query in this class. Because the field is static,
        /// initializing a second provider instance with another application name replaces it for
        /// all instances.
        /// </summary>
        internal static Application_ app;
        /// <summary>
        /// Lock object guarding the one-time sign-in and the loading of app in Initialize.
        /// </summary>
        internal static object syncRoot = new object();
        /// <summary>
        /// Signed-in call context created by the first Initialize. Methods never set flags such as
        /// DirectDataAccess on this object; they set them on copies made with CreateCopy.
        /// </summary>
        internal static CallContext _cctx;
        /// <summary>
        /// Length of the password that ResetPassword asks Membership.GeneratePassword to produce.
        /// </summary>
        int newPasswordLength = 8;
        /// <summary>
        /// Generic text for the ProviderException thrown in place of the original error when
        /// WriteExceptionsToEventLog is true. The original exception object is not passed on to the
        /// caller.
        /// </summary>
        string exceptionMessage = "An exception occurred. Please check the Event Log.";
        /// <summary>
        /// Used for the sign-in in Initialize and for FormatRepoString and FormatRepoDateTime,
        /// which turn filter values into query tokens.
        /// </summary>
        private AspNetMemberServiceProxy svc = new AspNetMemberServiceProxy();

        /// <summary>
        /// Backing fields filled by Initialize from the provider's configuration attributes. Only
        /// ApplicationName and WriteExceptionsToEventLog can be changed afterwards, through their
        /// properties.
        /// </summary>
        private string pApplicationName;
        private bool pEnablePasswordReset;
        private bool pEnablePasswordRetrieval;
        private bool pRequiresQuestionAndAnswer;
        private bool pRequiresUniqueEmail;
        private int pMaxInvalidPasswordAttempts;
        private int pPasswordAttemptWindow;
        private MembershipPasswordFormat pPasswordFormat;
        private int pMinRequiredNonAlphanumericCharacters;
        private int pMinRequiredPasswordLength;
        private string pPasswordStrengthRegularExpression;
        private bool pWriteExceptionsToEventLog;

        /// <summary>
        /// The machineKey section of the application's configuration, read in Initialize. Its
        /// ValidationKey becomes the HMAC key when passwords are hashed, so EncodePassword fails if
        /// Initialize has not run.
        /// </summary>
        private MachineKeySection machineKey;

        /// <summary>
        /// Raises the base class's ValidatingPassword event. CreateUser, ChangePassword and
        /// ResetPassword call it and check args.Cancel before they touch stored data.
        /// </summary>
        protected override void OnValidatingPassword(ValidatePasswordEventArgs e)
        {
            base.OnValidatingPassword(e);
        }

        #endregion

        #region properties

        /// <summary>
        /// Name used to find or create the application row in Initialize. The setter only changes
        /// the field and does not reload app, so queries keep using the row found at
        /// initialization.
        /// </summary>
        public override string ApplicationName
        {
            get { return pApplicationName; }
            set { pApplicationName = value; }
        }

        public override bool EnablePasswordReset
        {
            get { return pEnablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            get { return pEnablePasswordRetrieval; }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get { return pRequiresQuestionAndAnswer; }
        }

        public override bool RequiresUniqueEmail
        {
            get { return pRequiresUniqueEmail; }
        }

        /// <summary>
        /// Number of failures inside the window at which UpdateFailureCount locks the membership;
        /// it defaults to 5.
        /// </summary>
        public override int MaxInvalidPasswordAttempts
        {
            get { return pMaxInvalidPasswordAttempts; }
        }

        /// <summary>
        /// Length of the failure window in minutes; UpdateFailureCount adds it to the stored window
        /// start. It defaults to 10.
        /// </summary>
        public override int PasswordAttemptWindow
        {
            get { return pPasswordAttemptWindow; }
        }

        /// <summary>
        /// Format used to encode new passwords and answers. Each user row also records, as text,
        /// the format it was written with.
        /// </summary>
        public override MembershipPasswordFormat PasswordFormat
        {
            get { return pPasswordFormat; }
        }

        /// <summary>
        /// Besides being reported to callers, this value is passed to Membership.GeneratePassword
        /// in ResetPassword as the minimum count of non-alphanumeric characters. It defaults to 1.
        /// </summary>
        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return pMinRequiredNonAlphanumericCharacters; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return pMinRequiredPasswordLength; }
        }

        public override string PasswordStrengthRegularExpression
        {
            get { return pPasswordStrengthRegularExpression; }
        }

        /// <summary>
        /// When true, caught exceptions are traced and rethrown as ProviderException with
        /// exceptionMessage. When false, the original exception is rethrown. It defaults to true.
        /// </summary>
        internal bool WriteExceptionsToEventLog
        {
            get { return pWriteExceptionsToEventLog; }
            set { pWriteExceptionsToEventLog = value; }
        }

        #endregion

        #region Helper methods
        
        /// <summary>
        /// A helper function to retrieve config values from the configuration file. 
        /// </summary>
        /// <param name="configValue">The configValue to process.</param>
        /// <param name="defaultValue">The defaultValue to use if configValue is empty.</param>
        /// <returns></returns>
        private string GetConfigValue(string configValue, string defaultValue)
        {
            // Treats null and empty the same, so a missing attribute and an attribute set to ""
            // for maxInvalidPasswordAttempts both give the default "5". Whitespace is passed
            // through unchanged and then fails in the later Convert call.
            return String.IsNullOrEmpty(configValue) ? defaultValue : configValue;
        }

        /// <summary>
        /// Hexadecimal to Byte array.
        /// </summary>
        /// <param name="hexString">The hex string.</param>
        /// <returns></returns>
        private byte[] HexToByte(string hexString)
        {
            // Each pair of hex digits becomes one byte, so "0aff" yields {0x0A, 0xFF}. With an odd
            // length the last digit is ignored because of integer division. A pair that is not hex
            // makes Convert.ToByte throw FormatException.
            var returnBytes = new byte[hexString.Length / 2];

            for (var i = 0; i < returnBytes.Length; i++)
            {
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return returnBytes;
        }

        /// <summary>
        /// Treats an operation status as successful when any of bits 1, 2 or 1024 is set. For
        /// example, 3 and 1026 pass, while 4 and 0 fail. Initialize and CreateUser apply it to the
        /// first changed entity returned by AddOrUpdateEntities.
        /// </summary>
        public static bool IsValidUpdate(Int32 status)
        {
            return (status & 1) > 0
                   || (status & 2) > 0
                   || (status & 1024) > 0;
        }

        #endregion

        #region Initialize
        /// <summary>
        /// Must run before any other data method, because it sets the settings, the shared context,
        /// machineKey and app, and later methods use all of them without checks.
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            //
            // Initialize values from web.config.
            //

            if (config == null)
                throw new ArgumentNullException("config");

            // A null or empty provider name is replaced before base.Initialize, which rejects a
            // missing name.
            if (string.IsNullOrEmpty(name))
                name = "AspNetMembershipServiceProvider";

            // An empty or missing description is replaced, so the base class records a readable
            // description.
            if (string.IsNullOrEmpty(config["description"]))
            {
                config.Remove("description");
                config.Add("description", "Asp.Net Membership Service Provider");
            }

            // Initialize the abstract base class.
            base.Initialize(name, config);

            // Without an applicationName attribute, the application's virtual path becomes the
            // name. Two sites sharing one data store therefore get separate application rows, and
            // separate memberships, unless they configure the same name.
            pApplicationName = GetConfigValue(config["applicationName"],
                HostingEnvironment.ApplicationVirtualPath);
            // Defaults when attributes are absent: 5 attempts, a 10-minute window, 1
            // non-alphanumeric character, length 7, reset and retrieval enabled, no question and
            // answer, unique email required, and exception logging on. A value such as "abc" makes
            // Convert throw FormatException and aborts initialization.
            pMaxInvalidPasswordAttempts = Convert.ToInt32(
                GetConfigValue(config["maxInvalidPasswordAttempts"], "5"));
            pPasswordAttemptWindow = Convert.ToInt32(
                GetConfigValue(config["passwordAttemptWindow"], "10"));
            pMinRequiredNonAlphanumericCharacters = Convert.ToInt32(
                GetConfigValue(config["minRequiredNonAlphanumericCharacters"], "1"));
            pMinRequiredPasswordLength = Convert.ToInt32(
                GetConfigValue(config["minRequiredPasswordLength"], "7"));
            pPasswordStrengthRegularExpression = Convert.ToString(
                GetConfigValue(config["passwordStrengthRegularExpression"], ""));
            pEnablePasswordReset = Convert.ToBoolean(
                GetConfigValue(config["enablePasswordReset"], "true"));
            pEnablePasswordRetrieval = Convert.ToBoolean(
                GetConfigValue(config["enablePasswordRetrieval"], "true"));
            pRequiresQuestionAndAnswer = Convert.ToBoolean(
                GetConfigValue(config["requiresQuestionAndAnswer"], "false"));
            pRequiresUniqueEmail = Convert.ToBoolean(
                GetConfigValue(config["requiresUniqueEmail"], "true"));
            pWriteExceptionsToEventLog = Convert.ToBoolean(
                GetConfigValue(config["writeExceptionsToEventLog"], "true"));

            // Unlike the other settings, only a missing attribute takes the default here. An empty
            // value, or one with different letter case such as "hashed", reaches the
            // case-sensitive switch's default branch and throws ProviderException.
            var tempFormat = config["passwordFormat"] ?? "Hashed";

            switch (tempFormat)
            {
                case "Hashed":
                    pPasswordFormat = MembershipPasswordFormat.Hashed;
                    break;
                case "Encrypted":
                    pPasswordFormat = MembershipPasswordFormat.Encrypted;
                    break;
                case "Clear":
                    pPasswordFormat = MembershipPasswordFormat.Clear;
                    break;
                default:
                    throw new ProviderException("Password format not supported.");
            }

            //
            // Initialize AspNetMember Service Proxy.
            //
            lock (syncRoot)
            {
                // Only the first Initialize in the process signs in; later instances reuse the
                // same context.
                if (_cctx == null)
                {
                    _cctx = svc.SignInService(new CallContext(), null);
                }

                // Works on a copy, so the DirectDataAccess and OverrideExisting settings made
                // below are not made on the shared context.
                var tmpCtx_ = _cctx.CreateCopy();

                // Opens the configuration of the application's own virtual path and takes its
                // machineKey section, whose ValidationKey EncodePassword later uses.
                Configuration config2 = WebConfigurationManager.OpenWebConfiguration(HostingEnvironment.ApplicationVirtualPath);
                machineKey = (MachineKeySection)config2.GetSection("system.web/machineKey");

                // A ValidationKey containing AutoGenerate is refused unless passwords are stored
                // in clear. This check runs after pPasswordFormat is assigned, so it sees the
                // configured format rather than the field's default.
                if (machineKey.ValidationKey.Contains("AutoGenerate"))
                    if (PasswordFormat != MembershipPasswordFormat.Clear)
                        throw new ProviderException("Hashed or Encrypted passwords are not supported with auto-generated keys.");
                
                // Turned on only for the application lookup and insert below, and only on the
                // copied context.
                tmpCtx_.DirectDataAccess = true;
            

                var appProxy_ = new Application_ServiceProxy();
                // Looks the application up by name. When rows come back, the first match becomes
                // app.
                var apps_ = appProxy_.LoadEntityByNature(tmpCtx_, ApplicationName);
                if (apps_ == null || apps_.Count == 0)
                {
                    // OverrideExisting is switched on just for the insert and switched off again
                    // right after it.
                    tmpCtx_.OverrideExisting = true;
                    var chopresults_ = appProxy_.AddOrUpdateEntities(tmpCtx_, new Application_Set(), new Application_[] { new Application_() { Name = ApplicationName } });
                    // app is set only when exactly one entity changed and its status passes
                    // IsValidUpdate. Otherwise app stays null, and the check after the lock
                    // throws.
                    app = chopresults_.ChangedEntities.Length == 1 && IsValidUpdate(chopresults_.ChangedEntities[0].OpStatus) ? chopresults_.ChangedEntities[0].UpdatedItem : null;
                    tmpCtx_.OverrideExisting = false;
                }
                else
                    app = apps_[0];
            }

            // Throws a plain Exception, not a ProviderException, when no application row could be
            // found or created.
            if (app == null)
                throw new Exception("Member provider initialization failed.");
        }
        #endregion

        #region MembershipProvider Methods

        //
        // MembershipProvider methods
        //

        //
        // CreateUser
        //
        public override MembershipUser CreateUser(
            string username,
            string password,
            string email,
            string passwordQuestion,
            string passwordAnswer,
            bool isApproved,
            object providerUserKey,
            out MembershipCreateStatus status)
        {
            // The validation event runs before any lookup. A handler that cancels produces
            // InvalidPassword, and nothing is written.
            var args = new ValidatePasswordEventArgs(username, password, true);

            OnValidatingPassword(args);

            if (args.Cancel)
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }

            var cctx_ = _cctx.CreateCopy();
            
            /*
             * 1.) LoadEntityByNature of Username in [USERS]
             *   A.) doesn't exist 
             *      -Check for Email uniqueness
             *      -Insert the user in [USER]
             *         
             *      -Create\Add a member in [USERAPPMEMBER]
             *         corresponding to the Username
             *      
             *      -Commit [USER] and [USERAPPMEMBER] transactions
             *   B.) Exists
             *      -Check if password matches
             *          --Yes-->-Update email as needed
             *                  -Commit 
             *             
             *          --No --> -return DulicateUserName                                  
             */

            try
            {
                var userSet_ = new UserSet();
                var userAppMemberMetadata_ = new UserAppMemberSet();
                var usrProxy_ = new UserServiceProxy();
                var user_ = default(User);

                // The username decides the path. No match creates a new User with a membership in
                // this application. A match is treated as an existing user joining this
                // application, but only when the supplied password agrees.
                var users_ = usrProxy_.LoadEntityByNature(cctx_, username);
                if (users_ == null || users_.Count == 0)
                {
                    // A caller-supplied key is checked for an existing user before its type is
                    // checked. So a non-Guid key that equals an existing ID, once turned into
                    // text, still reports DuplicateProviderUserKey.
                    if (providerUserKey != null && usrProxy_.LoadEntityByKey(cctx_, providerUserKey.ToString()) != null)
                    {
                        status = MembershipCreateStatus.DuplicateProviderUserKey;
                        return null;
                    }
                    // GetUserNameByEmail searches every user, not just this application's members,
                    // so an address used under any application counts as taken.
                    if (RequiresUniqueEmail)
                    {
                        var username_ = GetUserNameByEmail(email);
                        if (!String.IsNullOrEmpty(username_))
                        {                            
                            status = MembershipCreateStatus.DuplicateEmail;
                            return null;
                        }
                    }

                    var nowUtc = DateTime.UtcNow;
                    #region insert user
                    // Without a key, a new Guid is made. GetUserFromModel later parses ID back
                    // with new Guid, so only Guid keys are accepted here.
                    if (providerUserKey == null)
                    {
                        providerUserKey = Guid.NewGuid();
                    }
                    else
                    {
                        if (!(providerUserKey is Guid))
                        {
                            status = MembershipCreateStatus.InvalidProviderUserKey;
                            return null;
                        }
                    }

                    // Password and answer go through EncodePassword with the provider's current
                    // format, and that format's name is stored with the row so CheckPassword can
                    // later choose how to compare. Both failure counters start at zero with their
                    // windows set to the creation time. Status takes the first StatusValues entry,
                    // the value that ValidateUser, UnlockUser and ResetPassword require.
                    user_ = new User
                    {
                        IsPersisted = false,
                        ID = providerUserKey.ToString(),
                        Username = username,
                        Password = this.EncodePassword(password),
                        PasswordFormat = PasswordFormat.ToString(),
                        Email = email,
                        PasswordQuestion = passwordQuestion,
                        PasswordAnswer = passwordAnswer == null ? null : this.EncodePassword(passwordAnswer),
                        IsApproved = isApproved,
                        CreateOn = nowUtc,
                        LastPasswordChangedDate = nowUtc,
                        FailedPasswordAttemptCount = 0,
                        FailedPasswordAttemptWindowStart = nowUtc,
                        FailedPasswordAnswerAttemptCount = 0,
                        FailedPasswordAnswerAttemptWindowStart = nowUtc,
                        Status = userSet_.StatusValues[0]
                    };
                    #endregion

                    #region insert member
                    // Membership in this application. It starts in the first MemberStatusValues
                    // entry, which GetUserFromModel reports as not locked, and with an empty
                    // comment.
                    var member_ = new UserAppMember
                    {
                        ApplicationID = app.ID,
                        UserID = user_.ID,
                        MemberStatus = userAppMemberMetadata_.MemberStatusValues[0],
                        LastStatusChange = nowUtc,
                        LastActivityDate = nowUtc,
                        Comment = ""
                    };
                    #endregion

                    //
                    // Take care of the concurrent CreateUser calls.
                    // If we get a concurrency exception in the [USERAPPMEMBER] table,
                    // InsertUser will roll back the whole transaction and give us
                    // a failure result because of the unique constraint.
                    // 
                    user_.ChangedUserAppMembers = new[] { member_ };
                    // Attaching the member through ChangedUserAppMembers lets this single call
                    // write both the user row and the membership row.
                    var chopresults_ = usrProxy_.AddOrUpdateEntities(cctx_, userSet_, new[] { user_ });
                    // Any outcome other than one changed entity with an accepted status is
                    // reported as DuplicateUserName, whatever its cause.
                    status = chopresults_.ChangedEntities.Length == 1 && IsValidUpdate(chopresults_.ChangedEntities[0].OpStatus) ? MembershipCreateStatus.Success : MembershipCreateStatus.DuplicateUserName;

                    // The MembershipUser is built from the local entities in every case, but it is
                    // returned only on Success.
                    var mu = GetUserFromModel(user_, member_);

                    return status == MembershipCreateStatus.Success ? mu : null;
                }
                else
                {
                    // The stored row's own format name decides how the supplied password is
                    // compared with the stored one.
                    if (CheckPassword(password, users_[0].Password, users_[0].PasswordFormat))
                    {
                        var nowUtc = DateTime.UtcNow;
                        user_ = users_[0];

                        // if this is a new email, save it.
                        if (user_.Email != email)
                        {
                            // A changed email is queued with EnqueueNewOrUpdateEntities rather
                            // than saved by an immediate AddOrUpdateEntities call.
                            user_.Email = email;
                            user_.IsEmailModified = true;
                            usrProxy_.EnqueueNewOrUpdateEntities(cctx_, userSet_, new[] { user_ });
                        }
                        //
                        // 3.) Add the current application as a member if needed.
                        //
                        var ummProxy_ = new UserAppMemberServiceProxy();
                        // The membership is looked up by the pair of application ID and user ID.
                        // An existing one means the user already belongs to this application, and
                        // the call reports Success with that membership.
                        var member_ = ummProxy_.LoadEntityByKey(cctx_, app.ID, user_.ID);
                        if (member_ != null)
                        {
                            status = MembershipCreateStatus.Success;
                            return GetUserFromModel(user_, member_);
                        }

                        // New membership for an existing user. Unlike the new-user path, it sets
                        // no LastStatusChange and no Comment.
                        member_ = new UserAppMember
                        {
                            IsPersisted = false,
                            ApplicationID = app.ID,
                            UserID = user_.ID,
                            MemberStatus = userAppMemberMetadata_.MemberStatusValues[0],
                            LastActivityDate = nowUtc,
                        };

                        var chopresults_ = ummProxy_.AddOrUpdateEntities(cctx_, userAppMemberMetadata_, new[] { member_ });
                        // Uses the same single-entity check as the new-user path, but a failed
                        // insert here sets UserRejected instead of DuplicateUserName.
                        status = chopresults_.ChangedEntities.Length == 1 && IsValidUpdate(chopresults_.ChangedEntities[0].OpStatus) ? MembershipCreateStatus.Success : MembershipCreateStatus.UserRejected;

                        var mu = GetUserFromModel(user_, member_);

                        return mu;
                    }
                    // A username that exists with a different password is reported as
                    // DuplicateUserName.
                    status = MembershipCreateStatus.DuplicateUserName;
                    return null;
                }
            }
            catch (Exception e)
            {
                // Errors never escape CreateUser. They are traced when logging is on and reported
                // through status as UserRejected, with a null return.
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "CreateUser");
                }

                status = MembershipCreateStatus.UserRejected;
                return null;
            }
        }

        

        //
        // DeleteUser
        //
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            var cctx_ = _cctx.CreateCopy();

            #region code comments
            /*
             * 1.) Load User entity by it's Username
             * 2.) If it is null return no such user.
             * 3.) Delete the corresponding member
             * 4.) If all related data is to be deleted,
             *    -Delete the user's profiles in the application
             *    -Delete the user's role assignments
             */
            #endregion
            var proxy_ = new UserServiceProxy();
            try
            {
                // An unknown username returns false without an error.
                var users_ = proxy_.LoadEntityByNature(cctx_, username);
                if (users_ == null || users_.Count == 0)
                    return false;

                var user_ = users_[0];

                var memProxy_ = new UserAppMemberServiceProxy();
                // Only this application's membership row is deleted. The User row itself and the
                // user's memberships in other applications remain.
                var member_ = memProxy_.LoadEntityByKey(cctx_, app.ID, user_.ID);
                memProxy_.DeleteEntities(cctx_, new UserAppMemberSet(), new[] { member_ });

                // With deleteAllRelatedData, profiles are removed only for this application and
                // user. Role links are queried with only the user key set, so the query carries no
                // role constraint.
                if (deleteAllRelatedData)
                {
                    var profileProxy_ = new UserProfileServiceProxy();
                    var profileSetMetadata_ = new UserProfileSet();
                    var c1 = new UserProfileSetConstraints()
                    {
                        ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID }
                        ,
                        TypeIDWrap = null
                        ,
                        UserIDWrap = new ForeignKeyData<string>() { KeyValue = user_.ID }
                    };
                    // TypeIDWrap is left null, so profiles of every type under this application
                    // and user are matched.
                    var result_ = profileProxy_.ConstraintQuery(cctx_, profileSetMetadata_, c1, null);
                    if (result_.Count() > 0)
                    {
                        profileProxy_.DeleteEntities(cctx_, profileSetMetadata_, result_.ToArray());
                    }

                    var userRoleProxy_ = new UsersInRoleServiceProxy();
                    var userRoleSetMetadata_ = new UsersInRoleSetConstraints()
                    {
                        RoleIDWrap = null
                        ,
                        UserIDWrap = new ForeignKeyData<string>() { KeyValue = user_.ID }
                    };
                    var result2_ = userRoleProxy_.ConstraintQuery(cctx_, new UsersInRoleSet(), userRoleSetMetadata_, null);
                    if (result2_.Count() > 0)
                    {
                        userRoleProxy_.DeleteEntities(cctx_, new UsersInRoleSet(), result2_.ToArray());
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Same error pattern as the other methods: with logging on, the error is traced
                // and the generic ProviderException is thrown; otherwise the caught exception is
                // rethrown.
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "DeleteUser");
                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        #region Get Users
        /// <summary>
        /// Pages through this application's members ordered by Username. pageIndex counts from
        /// zero, and totalRecords reports all matches.
        /// </summary>
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            try
            {
                #region code comments
                /* 
                * By extension
                */
                /*
                 * 1.) Execute a read transaction
                 *      -Call UserAppMember Entity Set and query member metadata 
                 *      -Filter the set by ApplicationID, pageIndex, pagesize
                 * 2.) Create Memberships and return the collection
                 * 
                */
                #endregion

                var qexpr_ = new QueryExpresion()
                {
                    OrderTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "Username" }
                    }),
                    FilterTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "UserAppMember." }
                       , new QToken() { TkName = "ApplicationID" }
                       , new QToken() { TkName = "==" }
                       , new QToken() { TkName = "\"" + app.ID + "\"" }
                    })
                };

                // The filter reaches the membership through the UserAppMember. prefix and compares
                // ApplicationID with the quoted app ID. _queryUsers does the counting and paging.
                return _queryUsers(qexpr_, pageIndex, pageSize, out totalRecords);
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "GetAllUsers ");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        /// <summary>
        /// Shared by GetAllUsers, FindUsersByName and FindUsersByEmail. It counts all matches for
        /// totalRecords, reads one page of User entities, and converts each one through
        /// GetUserFromModel.
        /// </summary>
        MembershipUserCollection _queryUsers(QueryExpresion qexpr
            , int pageIndex, int pageSize, out int totalRecords)
        {
            var proxy_ = new UserServiceProxy();
            var cctx_ = _cctx.CreateCopy();

            var meta_ = new UserSet() { PageBlockSize = 1 };

            // totalRecords counts every match of the filter, not just the requested page. The
            // count is cast to int.
            totalRecords = (int)proxy_.QueryEntityCount(cctx_, meta_, qexpr);

            var users = new MembershipUserCollection();

            IEnumerable<User> entities_;

            // The first page needs no anchor item, so null is passed as the last item.
            if (pageIndex == 0)
            {
                meta_.PageSize_ = pageSize;
                entities_ = proxy_.GetPageItems(cctx_, meta_, qexpr, null);
            }
            else
            {
                // Later pages first read a block of pageIndex * pageSize items to find the item
                // just before the wanted page. For example, pageIndex 2 and pageSize 10 give a
                // block of 20 whose last item is the twentieth user, and the next call asks for 10
                // items following it. The block read grows with the page index.
                meta_.PageSize_ = pageIndex * pageSize;
                var block_ = proxy_.NextPageBlock(cctx_, meta_, qexpr, null);

                meta_.PageSize_ = pageSize;
                entities_ = proxy_.GetPageItems(cctx_, meta_, qexpr, block_.Pages[0].LastItem);
            }

            // Each user is converted without a member, so GetUserFromModel materializes that
            // user's memberships once for every row on the page.
            foreach (User user_ in entities_)
            {
                users.Add(GetUserFromModel(user_));
            }

            return users;
        }
        #endregion

        #region FindUsers...
        //
        // FindUsersByName
        //
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            // Same paging and ordering as GetAllUsers, with an added condition that Username
            // contains the given text after FormatRepoString formats it.
            try
            {
                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.) Execute a query transaction given
                 *      -Application Benefeciary
                 *      -Username like given pattern
                 *      -Qualified for sorting and paging
                 * 2.) Return result as MembershipUserCollection None corresponding to users few are stale.
                 */
                #endregion

                var qexpr_ = new QueryExpresion()
                {
                    OrderTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "Username" }
                    }),
                    FilterTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "UserAppMember." }
                       , new QToken() { TkName = "ApplicationID" }
                       , new QToken() { TkName = "==" }
                       , new QToken() { TkName = "\"" + app.ID + "\"" }
                       , new QToken(){ TkName = "&&" }
                       , new QToken() { TkName = "Username" }
                       , new QToken() { TkName = "contains" }
                       , new QToken() { TkName = svc.FormatRepoString(usernameToMatch) }
                    })
                };

                return _queryUsers(qexpr_, pageIndex, pageSize, out totalRecords);
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "FindUsersByName");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        //
        // MembershipProvider.FindUsersByEmail
        //
        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            // Mirrors FindUsersByName with the contains test applied to Email, while the results
            // stay ordered by Username.
            try
            {
                #region code comments
                /* 
                * By extension
                */
                /*
                 * 1.) Execute a query transaction given
                 *      -Application Benefeciary
                 *      -Email like given pattern
                 *      -Qualified for sorting and paging
                 * 2.) Return result as MembershipUserCollection None corresponding to users few are stale.
                 */
                #endregion

                var qexpr_ = new QueryExpresion()
                {
                    OrderTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "Username" }
                    }),
                    FilterTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "UserAppMember." }
                       , new QToken() { TkName = "ApplicationID" }
                       , new QToken() { TkName = "==" }
                       , new QToken() { TkName = "\"" + app.ID + "\"" }
                       , new QToken(){ TkName = "&&" }
                       , new QToken() { TkName = "Email" }
                       , new QToken() { TkName = "contains" }
                       , new QToken() { TkName = svc.FormatRepoString(emailToMatch) }
                    })
                };

                return _queryUsers(qexpr_, pageIndex, pageSize, out totalRecords);
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "FindUsersByEmail");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }
        #endregion
        //
        // GetNumberOfUsersOnline
        //
        public override int GetNumberOfUsersOnline()
        {
            // The cutoff is the current UTC time minus Membership.UserIsOnlineTimeWindow minutes.
            // With a window of 15 and a current time of 12:00, members active after 11:45 count.
            var compareTime = new TimeSpan(0, Membership.UserIsOnlineTimeWindow, 0);
            var compareTimeUtc = DateTime.UtcNow.Subtract(compareTime);

            var proxy_ = new UserAppMemberServiceProxy();

            var cctx_ = _cctx.CreateCopy();

            try
            {
                #region code comments
                /* 
                * By extension
                */
                /*
                 * 1.) Execute a query transaction given
                 *      -Application Beneficiary
                 *      -If user's LastActiveDate against a time span of now - Membership.UserIsOnlineTimeWindow
                 * 2.) return the count of rows
                 */
                #endregion

                var qexpr_ = new QueryExpresion()
                {
                    OrderTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "LastActivityDate" }
                       , new QToken() { TkName = "desc" }
                    }),
                    FilterTks = new List<QToken>(new[] { 
                       new QToken() { TkName = "ApplicationID" }
                       , new QToken() { TkName = "==" }
                       , new QToken() { TkName = "\"" + app.ID + "\"" }
                       , new QToken(){ TkName = "&&" }
                       , new QToken() { TkName = "LastActivityDate" }
                       , new QToken() { TkName = "is not null" }
                       , new QToken() { TkName = "&&" }
                       , new QToken() { TkName = "LastActivityDate" }
                       , new QToken() { TkName = ">" }
                       , new QToken() { TkName = svc.FormatRepoDateTime(compareTimeUtc, "Utc") }
                    })
                };

                // Counts this application's UserAppMember rows whose LastActivityDate is set and
                // later than the cutoff; GetUser refreshes that date when userIsOnline is true.
                var usersOnline_ = (int)proxy_.QueryEntityCount(cctx_, new UserAppMemberSet(), qexpr_);
                return usersOnline_;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "GetNumberOfUsersOnline");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        //
        // GetPassword
        //
        public override string GetPassword(string username, string answer)
        {
            // Retrieval must be enabled and the provider must not hash; both checks throw before
            // any lookup, and neither sits inside a try.
            if (!this.pEnablePasswordRetrieval)
            {
                throw new NotSupportedException("Password Retrieval Not Enabled.");
            }

            if (PasswordFormat == MembershipPasswordFormat.Hashed)
            {
                throw new ProviderException("Cannot retrieve Hashed passwords.");
            }

            var proxy_ = new UserServiceProxy();
            var cctx_ = _cctx.CreateCopy();

            var users_ = proxy_.LoadEntityByNature(cctx_, username);

            // An unknown username yields an empty string rather than an exception.
            if (users_ == null || users_.Count == 0) return "";

            var user_ = users_[0];
            var password = user_.Password;
            var passwordAnswer = user_.PasswordAnswer;


            // The answer is checked only when RequiresQuestionAndAnswer is set. A wrong answer is
            // counted as a passwordAnswer failure and then reported as
            // MembershipPasswordException.
            if (RequiresQuestionAndAnswer && !CheckPassword(answer, passwordAnswer, user_.PasswordFormat))
            {
                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.) Switch to DirectDataAccessMode if UpdateFailureCount is to be called.
                 * 2.) Return password, decrypted if necessary
                 */
                #endregion

                cctx_.DirectDataAccess = true;
                // UpdateFailureCount saves and restores DirectDataAccess itself, so the true value
                // set just above is what remains on this copy afterwards.
                UpdateFailureCount(cctx_, user_, "passwordAnswer");

                throw new MembershipPasswordException("Incorrect password answer.");
            }

            // Decryption follows the provider's current format. A Clear provider returns the
            // stored string unchanged.
            if (PasswordFormat == MembershipPasswordFormat.Encrypted)
            {
                password = UnEncodePassword(password);
            }

            return password;
        }
        #region Get User
        /// <summary>
        /// Looks the user up by name and finds its membership in this application. When
        /// userIsOnline is true and the membership exists, LastActivityDate is set to now and
        /// queued for saving.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            var proxy_ = new UserServiceProxy();
            var cctx_ = _cctx.CreateCopy();

            try
            {
                var users_ = proxy_.LoadEntityByNature(cctx_, username);

                // Unknown names return null rather than throwing.
                if (users_ == null || users_.Count == 0)
                    return null;

                var memProxy_ = new UserAppMemberServiceProxy();

                var member_ = memProxy_.LoadEntityByKey(cctx_, app.ID, users_[0].ID);

                if (userIsOnline && member_ != null)
                {
                    member_.LastActivityDate = DateTime.UtcNow;
                    member_.IsLastActivityDateModified = true;
                    memProxy_.EnqueueNewOrUpdateEntities(cctx_, new UserAppMemberSet(), new[] { member_ });
                }

                // member_ can be null for a user with no membership here. GetUserFromModel then
                // searches the user's memberships itself, finds none, and reports the user as
                // unlocked with an empty comment.
                var user = GetUserFromModel(users_[0], member_);
                return user;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "GetUser");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        //
        // GetUser(Object, Boolean)
        //
        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // Key lookup uses providerUserKey.ToString(), so a Guid and its string form find the
            // same user. A null key fails inside the try and goes through the error handling.
            var proxy_ = new UserServiceProxy();
            var cctx_ = _cctx.CreateCopy();

            try
            {
                var userEntity_ = proxy_.LoadEntityByKey(cctx_, providerUserKey.ToString());

                if (userEntity_ == null)
                    return null;

                if (userIsOnline)
                {
                    var memProxy_ = new UserAppMemberServiceProxy();
                    var member_ = memProxy_.LoadEntityByKey(cctx_, app.ID, userEntity_.ID);
                    if (member_ != null)
                    {
                        member_.LastActivityDate = DateTime.UtcNow;
                        member_.IsLastActivityDateModified = true;
                        memProxy_.EnqueueNewOrUpdateEntities(cctx_, new UserAppMemberSet(), new[] { member_ });
                    }
                }

                // The membership loaded above is not passed on, so GetUserFromModel materializes
                // the user's memberships again.
                return GetUserFromModel(userEntity_);
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "GetUser");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        /// <summary>
        /// Turns entities into a MembershipUser. Lock state comes only from the membership in this
        /// application: any MemberStatus other than the first MemberStatusValues entry counts as
        /// locked, and LastStatusChange becomes the lockout time.
        /// </summary>
        private MembershipUser GetUserFromModel(User udata, UserAppMember member = null)
        {
            var isLocked = false;
            var lastLockedOutTime = DateTime.MinValue;

            var cctx_ = _cctx.CreateCopy();

            // Without a member, the user's memberships are materialized and the first one for
            // app.ID is used. If there is none, member stays null and the user is reported as
            // unlocked with an empty comment.
            if (member == null)
            {
                var userProxy = new UserServiceProxy();
                var members = userProxy.MaterializeAllUserAppMembers(cctx_, udata);

                foreach (UserAppMember member_ in members.Where(d => d.ApplicationID == app.ID))
                {
                    member = member_;
                    isLocked = member_.MemberStatus != (new UserAppMemberSet().MemberStatusValues[0]);
                    if (isLocked)
                    {
                        lastLockedOutTime = member_.LastStatusChange;
                    }
                    break;
                }
            }
            else
            {
                isLocked = member.MemberStatus != (new UserAppMemberSet().MemberStatusValues[0]);

                if (isLocked)
                    lastLockedOutTime = member.LastStatusChange;
            }


            // new Guid(udata.ID) needs the stored ID to be a Guid string, which holds for users
            // CreateUser makes; any other ID throws FormatException. Nullable dates that are
            // missing become DateTime.MinValue.
            var user = new MembershipUser(Name,
                                          udata.Username,
                                          new Guid(udata.ID),
                                          udata.Email,
                                          udata.PasswordQuestion,
                                          member == null ? "" : member.Comment,
                                          udata.IsApproved,
                                          isLocked,
                                          udata.CreateOn,
                                          (udata.LastLoginDate != null) ? (DateTime)udata.LastLoginDate : DateTime.MinValue,
                                          (member != null && member.LastActivityDate != null) ? (DateTime)member.LastActivityDate : DateTime.MinValue,
                                          (udata.LastPasswordChangedDate != null) ? (DateTime)udata.LastPasswordChangedDate : DateTime.MinValue,
                                          lastLockedOutTime);

            return user;
        }
        #endregion
        //
        // UnlockUser
        //
        public override bool UnlockUser(string username)
        {
            // Unlocks only this application's membership. The user's global Status must already be
            // the first StatusValues entry.
            var cctx_ = _cctx.CreateCopy();
            try
            {
                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.) Execute a read transaction
                 *      -Load User entity for username
                 *      -Load UserAppMember if Global Status is not BLocked
                 * 2.) Upadte if membership status is Blocked
                 */
                #endregion

                var proxy_ = new UserServiceProxy();
                var users_ = proxy_.LoadEntityByNature(cctx_, username);

                if (users_ == null || users_.Count == 0)
                    return false;

                var userMeta_ = new UserSet();
                var userAppMemberSetData_ = new UserAppMemberSet();

                var user_ = users_[0];

                // A user whose global Status differs from the first StatusValues entry cannot be
                // unlocked here. The NotSupportedException is caught below and, with logging on,
                // replaced by ProviderException.
                if (user_.Status != userMeta_.StatusValues[0])
                    throw new NotSupportedException("The user is locked globally. It can not be unlocked in a particular application.");

                var memProxy_ = new UserAppMemberServiceProxy();
                var member_ = memProxy_.LoadEntityByKey(cctx_, app.ID, user_.ID);

                // An update is needed only when the membership exists and is not in the first
                // status. Otherwise nothing is written and the method still returns true,
                // including when the user has no membership here.
                bool needsUpdate = (member_ == null) ? false : (member_.MemberStatus != (userAppMemberSetData_.MemberStatusValues[0]));

                if (needsUpdate && member_ != null && member_.MemberStatus != (userAppMemberSetData_.MemberStatusValues[0]))
                {
                    // The status and its change time are each flagged as modified so
                    // AddOrUpdateEntities writes both; GetUserFromModel will then report the user
                    // as unlocked.
                    member_.LastStatusChange = DateTime.UtcNow;
                    member_.IsLastStatusChangeModified = true;

                    member_.MemberStatus = userAppMemberSetData_.MemberStatusValues[0];
                    member_.IsMemberStatusModified = true;

                    memProxy_.AddOrUpdateEntities(cctx_, new UserAppMemberSet(), new[] { member_ });
                }

                return true;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "UnlockUser");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        //
        // GetUserNameByEmail
        //
        public override string GetUserNameByEmail(string email)
        {
            // Exact match on Email across all users, with no application filter and no error
            // handling. When several users share the address, the first by Username wins; no match
            // returns null.
            var qexpr_ = new QueryExpresion()
            {
                OrderTks = new List<QToken>(new[] {
                           new QToken() { TkName = "Username" }
                    }),
                FilterTks = new List<QToken>(new[] {
                           new QToken() { TkName = "Email" }
                           , new QToken() { TkName = "==" }
                           , new QToken() { TkName = svc.FormatRepoString(email) }
                    })
            };

            var cctx_ = _cctx.CreateCopy();
            var proxy = new UserServiceProxy();

            var udata = proxy.QueryDatabase(cctx_, new UserSet(), qexpr_);

            if (udata == null || udata.Count() == 0)
                return null;

            return udata.First().Username;
        }

        //
        // UpdateUser
        //
        public override void UpdateUser(MembershipUser user)
        {
            var proxy_ = new UserServiceProxy();
            var cctx_ = _cctx.CreateCopy();

            try
            {
                // The user is found by ProviderUserKey. A missing user, or a user with no
                // membership in this application, makes the call return silently.
                var userEntity_ = proxy_.LoadEntityByKey(cctx_, user.ProviderUserKey.ToString());
                if (userEntity_ == null)
                    return;

                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.)Execute a read transaction for UserAppMember by given conditions
                 *      -Proceed iff the email is new 
                 *      -Collect User & UserAppMember metadata
                 *      -Compare email, isapproved, comment
                 *      -Load entity from DB
                 *      -Update the fields from caller and save
                 */
                #endregion

                var memProxy_ = new UserAppMemberServiceProxy();
                var relations_ = new UserAppMemberSetConstraints()
                {
                    ApplicationIDWrap = new ForeignKeyData<string>() { KeyValue = app.ID },
                    UserIDWrap = new ForeignKeyData<string>() { KeyValue = userEntity_.ID }
                };

                var result_ = memProxy_.ConstraintQuery(cctx_, new UserAppMemberSet(), relations_, null);
                // The membership is found by a constraint query on the application and user keys,
                // and its first row is used.
                var member_ = result_.FirstOrDefault();
                if (member_ == null)
                    return;

                int changes = 0;
                int memberChanges = 0;
                // Email, approval and question changes count toward the User save, and the comment
                // toward the membership save. Each row is written only if one of its own fields
                // changed.
                if (userEntity_.Email != user.Email)
                {
                    // The uniqueness query runs only when the email actually changes, so the
                    // user's own current address cannot match itself.
                    if (RequiresUniqueEmail)
                    {
                        // Make sure there isn't already a different user with this email address.
                        var qexpr_ = new QueryExpresion()
                        {
                            OrderTks = new List<QToken>(new[] {
                               new QToken() { TkName = "Username" }
                            }),
                            FilterTks = new List<QToken>(new[] { 
                               new QToken() { TkName = "Email == " + svc.FormatRepoString(user.Email) }
                        })
                        };

                        // Any user already holding the new address, in any application, blocks the
                        // change with NotSupportedException.
                        var udata = proxy_.QueryDatabase(cctx_, new UserSet(), qexpr_);

                        if (udata != null && udata.Count() > 0)
                        {
                            throw new NotSupportedException("The email address \"" + user.Email + "\" exists inside the data source.");
                        }
                    }
                    userEntity_.Email = user.Email;
                    userEntity_.IsEmailModified = true;
                    changes++;
                }

                // The comment is loaded explicitly when the membership entity does not carry it,
                // so the comparison below sees the stored value.
                if (!member_.IsCommentLoaded)
                {
                    member_.Comment = memProxy_.LoadEntityComment(cctx_, app.ID, userEntity_.ID);
                    member_.IsCommentLoaded = true;
                }

                if (member_.Comment != user.Comment)
                {
                    member_.Comment = user.Comment;
                    member_.IsCommentModified = true;
                    memberChanges++;
                }


                    // Approval and password question are copied from the MembershipUser when they
                    // differ. The question is stored as given, not encoded.
                    if (userEntity_.IsApproved != user.IsApproved)
                    {
                        userEntity_.IsApproved = user.IsApproved;
                        userEntity_.IsIsApprovedModified = true;
                        changes++;
                    }
                    if (userEntity_.PasswordQuestion != user.PasswordQuestion)
                    {
                        userEntity_.PasswordQuestion = user.PasswordQuestion;
                        userEntity_.IsPasswordQuestionModified = true;
                        changes++;
                    }
                

                if (changes > 0)
                {
                    // IsEntityChanged, together with the per-field flags set above, marks what
                    // AddOrUpdateEntities should write.
                    userEntity_.IsEntityChanged = true;
                    proxy_.AddOrUpdateEntities(cctx_, new UserSet(), new[] { userEntity_ });
                }

                if (memberChanges > 0)
                {
                    member_.IsEntityChanged = true;
                    memProxy_.AddOrUpdateEntities(cctx_, new UserAppMemberSet(), new[] { member_ });
                }
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "UpdateUser");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }
        #region Change Password
        //
        // ChangePassword
        //
        public override bool ChangePassword(string username, string oldPwd, string newPwd)
        {
            var cctx_ = _cctx.CreateCopy();
            try
            {
                // ValidateUser checks the old password and has side effects: success records
                // LastLoginDate, and failure counts a failed attempt, which can lock the
                // membership.
                if (!this.ValidateUser(username, oldPwd))
                    return false;

                // The new password goes through the validation event with isNewUser false. A
                // cancel throws the handler's FailureInformation or a MembershipPasswordException,
                // and the catch below handles either.
                var args = new ValidatePasswordEventArgs(username, newPwd, false);

                OnValidatingPassword(args);

                if (args.Cancel)
                    if (args.FailureInformation != null)
                        throw args.FailureInformation;
                    else
                        throw new MembershipPasswordException("Change password canceled due to new password validation failure.");
                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.) Execute an update transaction for User given 
                 *      -Username
                 *      -Old Password Match if query returns empty return NO
                 * 2.) Update the password Save the entity and exit
                 */
                #endregion

                
                var proxy_ = new UserServiceProxy();
                // The user is reloaded after ValidateUser, so the save starts from the row
                // ValidateUser may have just updated.
                var users_ = proxy_.LoadEntityByNature(cctx_, username);

                if (users_ == null || users_.Count == 0)
                    return false;

                var user_ = users_[0];
                user_.Password = this.EncodePassword(newPwd);
                user_.IsPasswordModified = true;
                user_.LastPasswordChangedDate = DateTime.UtcNow;
                user_.IsLastPasswordChangedDateModified = true;

                // Every entity in users_ is passed to the save, and the first is the one changed
                // above.
                proxy_.AddOrUpdateEntities(cctx_, new UserSet(), users_.ToArray());

                return true;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "ChangePassword");

                    throw new ProviderException(exceptionMessage);
                }

                throw e;
            }
        }

        //
        // ChangePasswordQuestionAndAnswered
        //
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPwdQuestion, string newPwdAnswer)
        {
            var cctx_ = _cctx.CreateCopy();

            try
            {
                #region code comments
                /* 
                 * By extension
                 */
                /*
                 * 1.) If the password is not valid return no
                 * 2.) Execute an update transaction for User given 
                 *      -Username
                 *      -Password Match if query returns empty return NO
                 * 3.) Update the question and answer Save the entity and exit
                 */
                #endregion

                if (!this.ValidateUser(username, password))
                    return false;

                // The old password was already checked above by ValidateUser, with the same login
                // and failure-count side effects as in ChangePassword.
                var proxy_ = new UserServiceProxy();
                var users_ = proxy_.LoadEntityByNature(cctx_, username);

                if (users_ == null || users_.Count == 0)
                    return false;

                var user_ = users_[0];
                user_.PasswordQuestion = newPwdQuestion;
                user_.IsPasswordQuestionModified = true;
                // The answer is encoded like a password, so CheckPassword can compare later
                // answers the same way; a null answer stays null.
                user_.PasswordAnswer = newPwdAnswer == null ? null : this.EncodePassword(newPwdAnswer);
                user_.IsPasswordAnswerModified = true;

                proxy_.AddOrUpdateEntities(cctx_, new UserSet(), users_.ToArray());

                return true;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "ChangePassword");

                    throw new ProviderException(exceptionMessage);
                }

                throw e;
            }
        }
        #endregion
        //
        // ResetPassword
        //
        public override string ResetPassword(string username, string answer)
        {
            // Reset must be enabled. The new password is generated before the user is looked up,
            // with 8 characters and at least MinRequiredNonAlphanumericCharacters non-alphanumeric
            // ones.
            if (!EnablePasswordReset)
            {
                throw new NotSupportedException("Password reset is not enabled.");
            }

            var newPassword = Membership.GeneratePassword(newPasswordLength, MinRequiredNonAlphanumericCharacters);

            var args = new ValidatePasswordEventArgs(username, newPassword, true);

            OnValidatingPassword(args);

            // A cancelling validation handler stops the reset before any lookup. These throws sit
            // outside the try and reach the caller unchanged.
            if (args.Cancel)
            {
                if (args.FailureInformation != null)
                {
                    throw args.FailureInformation;
                }
                throw new MembershipPasswordException("Reset password canceled due to password validation failure.");
            }

            var svc_ = new UserServiceProxy();
            var memsvc_ = new UserAppMemberServiceProxy();
            var memMeta_ = new UserAppMemberSet();
            var user = default(User);
            var userMetaData_ = new UserSet();
            var memRecord = default(UserAppMember);

            var cctx_ = _cctx.CreateCopy();
            #region code comments
            /* 
                * By extension
                */
            /*
                 * 1.) Execute a read transaction for User given 
                 *      -Username
                 *      -Load member if not Global Status is not User.Locked
                 */
            #endregion
            try
            {
                // The checks run in order: the user exists, its global status is the first
                // StatusValues entry, the answer is right when one is required, and the membership
                // exists in the first MemberStatusValues entry. Each failure throws, and the catch
                // below turns it into ProviderException when logging is on.
                var users_ = svc_.LoadEntityByNature(cctx_, username);
                if (users_ == null || users_.Count == 0)
                {
                    throw new MembershipPasswordException("User not found, or user is locked out. Password not Reset.");
                }

                user = users_[0];

                if (user.Status != userMetaData_.StatusValues[0])
                {
                    throw new MembershipPasswordException("User is in global state of '" + user.Status
                                     + "'. Password not Reset.");
                }
                #region code comments
                    /* 
                     * By extension
                     */
                    /*
                     * 1.) Execute a read transaction for UserAppMember given 
                     *      -Username
                     *      -Switch to DirectDataAccessMode if UpdateFailureCount is to be called.
                     *      -If Pwd answer is required and does not match throw Pwd answer required
                     *      -If user's membership state is not active throw in membership state '" + MemberStatus + "'. Password not Reset.
                     * 2.) Encode password with new password and save user.
                     *      -Call update transaction save user's encodedPwd to DB
                     */
                #endregion
                if (RequiresQuestionAndAnswer && !CheckPassword(answer, user.PasswordAnswer, user.PasswordFormat))
                {
                    // A wrong answer is counted before the throw, so repeated wrong answers can
                    // lock the membership through UpdateFailureCount.
                    cctx_.DirectDataAccess = true;
                    UpdateFailureCount(cctx_, user, "passwordAnswer");

                    throw new ProviderException("Password answer required for password reset.");
                }

                memRecord = memsvc_.LoadEntityByKey(cctx_, app.ID, user.ID);
                if (memRecord == null)
                {
                    throw new MembershipPasswordException("User not found, or user is locked out. Password not Reset.");
                }
                if (memRecord.MemberStatus != memMeta_.MemberStatusValues[0])
                {
                    throw new MembershipPasswordException("User is in membership state of '" + memRecord.MemberStatus
                                     + "'. Password not Reset.");
                }

                // The encoded password is saved only after every check passes. The plain new
                // password is what the caller receives.
                user.Password = EncodePassword(newPassword);
                user.IsPasswordModified = true;
                user.LastPasswordChangedDate = DateTime.UtcNow;
                user.IsLastPasswordChangedDateModified = true;

                svc_.AddOrUpdateEntities(cctx_, new UserSet(), new[] { user });

                return newPassword;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "ResetPassword");

                    throw new ProviderException(exceptionMessage);
                }

                throw e;
            }
        }

        //
        // ValidateUser
        //
        public override bool ValidateUser(string username, string password)
        {
            #region code comments

            //-->-Proceed if the user is approved, active and a member of 
            //      the application
            //      -Call update transaction and save the datetime of the occured 
            //      Login event that needs to be stored and exit
            #endregion
            var isValid = false;

            //
            // Validating means check exists - lastLoginDate update to DB - UserFailed count
            //
            var svc_ = new UserServiceProxy();
            // ChangePassword and ChangePasswordQuestionAndAnswer use this method as their password
            // check, so its login and failure-count updates apply to them too.
            var usSvc_ = new UserAppMemberServiceProxy();
            User u = null;
            UserAppMember m = null;
            var member = new UserAppMemberSet();
            var cctx_ = _cctx.CreateCopy();
            try
            {
                // The whole validation, including any failure update, runs with DirectDataAccess
                // on this context copy.
                cctx_.DirectDataAccess = true;
                var users_ = svc_.LoadEntityByNature(cctx_, username);

                var userMeta_ = new UserSet();

                // Exactly one user must match, and it must be approved and in the first
                // StatusValues entry. Otherwise false is returned without counting a failure.
                if (users_ == null || users_.Count != 1
                    || !(users_[0].IsApproved) || users_[0].Status != userMeta_.StatusValues[0])
                {
                    return false;
                }

                u = users_[0];

                m = usSvc_.LoadEntityByKey(cctx_, app.ID, u.ID);

                // A missing membership, or one not in the first status, returns false before the
                // password is checked, so attempts on a locked membership are not counted.
                if (m == null || m.MemberStatus != member.MemberStatusValues[0])
                {
                    return false;
                }

                // On success LastLoginDate is written immediately. A wrong password goes to
                // UpdateFailureCount as a password failure.
                if (CheckPassword(password, u.Password, u.PasswordFormat))
                {
                    isValid = true;
                    u.LastLoginDate = DateTime.UtcNow;
                    u.IsLastLoginDateModified = true;

                    svc_.AddOrUpdateEntities(cctx_, new UserSet(), new[] { u });
                }
                else
                {
                    UpdateFailureCount(cctx_, u, "password");
                }

                return isValid;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "ValidateUser");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
        }

        #region Failed Count Utility

        // UpdateFailureCount
        //
        // A helper method that performs the checks and updates associated with
        // password failure tracking.
        //

        private void UpdateFailureCount(CallContext cctx, User u, string failureType)
        {
            // require direct data access for the update
            var ddmode = cctx.DirectDataAccess;
            // The caller's DirectDataAccess value, saved just above, is restored in finally, so
            // the caller's context leaves this method as it came in, even on error.
            cctx.DirectDataAccess = true;
            var dbsvc_ = new UserServiceProxy();

            var umsvc_ = new UserAppMemberServiceProxy();

            try
            {
                DateTime windowStart = default(DateTime); int failureCount = 0;
                // failureType selects which pair of counter and window fields is used. Any other
                // value leaves the count at 0, so the restart branch runs but sets no field before
                // saving.
                if (failureType == "password")
                {
                    failureCount = u.FailedPasswordAttemptCount ?? 0;
                    windowStart = u.FailedPasswordAttemptWindowStart ?? DateTime.MinValue;
                }
                else if (failureType == "passwordAnswer")
                {
                    failureCount = u.FailedPasswordAnswerAttemptCount ?? 0;
                    windowStart = u.FailedPasswordAnswerAttemptWindowStart ?? DateTime.MinValue;
                }

                // Example with a 10-minute window: a start of 12:00 gives an end of 12:10, so a
                // failure at 12:15 restarts the count at 1, while one at 12:05 adds to it. A
                // missing start becomes MinValue, whose window has long ended.
                var windowEnd = windowStart.AddMinutes(PasswordAttemptWindow);

                // there is no failure count OR the attempt window is over: restart the count
                if (failureCount == 0 || DateTime.UtcNow > windowEnd)
                {
                    #region code comments
                    /* 
                     * By extension
                     */
                    /*
                     * 1.) Update Failure count 
                     * 2.) Update attempt window start date as current date
                     * 3.) Execute a save transaction for User
                     */
                    #endregion

                    if (failureType == "password")
                    {
                        u.FailedPasswordAttemptCount = 1;
                        u.IsFailedPasswordAttemptCountModified = true;

                        u.FailedPasswordAttemptWindowStart = DateTime.UtcNow;
                        u.IsFailedPasswordAttemptWindowStartModified = true;
                    }
                    else if (failureType == "passwordAnswer")
                    {
                        u.FailedPasswordAnswerAttemptCount = 1;
                        u.IsFailedPasswordAnswerAttemptCountModified = true;

                        u.FailedPasswordAnswerAttemptWindowStart = DateTime.UtcNow;
                        u.IsFailedPasswordAnswerAttemptWindowStartModified = true;
                    }

                    dbsvc_.AddOrUpdateEntities(cctx, new UserSet(), new[] { u });
                }
                else
                {
                    // Example with MaxInvalidPasswordAttempts at 5: a stored count of 4 becomes 5
                    // and locks the membership, while a count of 2 becomes 3 and is saved.
                    failureCount++;
                    // failing over max number
                    if (MaxInvalidPasswordAttempts <= failureCount)
                    {
                        #region code comments
                            /* 
                             * By extension
                             */
                            /*
                             * 1.) If the user has a UserAppMember corresponding to the current application then
                             *      -Lock the account
                             *      -Execute a save transaction
                             */
                        #endregion
                        var memMeta_ = new UserAppMemberSet();

                        // Locking sets this application's membership to the third
                        // MemberStatusValues entry and stamps LastStatusChange, which
                        // GetUserFromModel reports as the lockout time. Only the membership row is
                        // saved in this branch.
                        var member_ = umsvc_.LoadEntityByKey(cctx, app.ID, u.ID);
                        if (member_ != null)
                        {
                            member_.MemberStatus = memMeta_.MemberStatusValues[2];
                            member_.IsMemberStatusModified = true;
                            member_.LastStatusChange = DateTime.UtcNow;
                            member_.IsLastStatusChangeModified = true;

                            umsvc_.AddOrUpdateEntities(cctx, memMeta_, new[] { member_ });
                        }
                    }
                    else
                    {
                        #region code comments
                        /* 
                         * By extension
                         */
                        /*
                         * 1.) Otherwise
                         *      -Update the attempt window start as current date
                         *      -Save the failure count try
                         *      -Save the entity
                         */
                        #endregion
                        //
                        // Otherwise just update the count.
                        //
                        if (failureType == "password")
                        {
                            // Each counted failure also moves the window start to now, so the
                            // window is measured from the latest failure rather than the first.
                            u.FailedPasswordAttemptCount = failureCount;
                            u.IsFailedPasswordAttemptCountModified = true;

                            u.FailedPasswordAttemptWindowStart = DateTime.UtcNow;
                            u.IsFailedPasswordAttemptWindowStartModified = true;
                        }
                        else if (failureType == "passwordAnswer")
                        {
                            u.FailedPasswordAnswerAttemptCount = failureCount;
                            u.IsFailedPasswordAnswerAttemptCountModified = true;

                            u.FailedPasswordAnswerAttemptWindowStart = DateTime.UtcNow;
                            u.IsFailedPasswordAnswerAttemptWindowStartModified = true;
                        }

                        dbsvc_.AddOrUpdateEntities(cctx, new UserSet(), new[] { u });
                    }
                }
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                {
                    WriteToEventLog(e, "UpdateFailureCount");

                    throw new ProviderException(exceptionMessage);
                }
                throw e;
            }
            finally
            {
                cctx.DirectDataAccess = ddmode;
            }
        }

        #endregion

        #endregion
        #region hlper utils RELATED TO CHECK VALIDATE PASSWORD

        #region Check Password

        //
        // CheckPassword
        //
        // Compares password values based on the MembershipPasswordFormat.
        //

        private bool CheckPassword(string password, string dbpassword, string format)
        {
            var newpassword = password;
            var dbpwd = dbpassword;

            // format is the name stored with the user row, such as "Hashed". Enum.Parse here is
            // case-sensitive and throws ArgumentException for an unknown or empty name, and
            // ArgumentNullException for null.
            var _format = (MembershipPasswordFormat)Enum.Parse(typeof(MembershipPasswordFormat), format);

            switch (_format)
            {
                // Encrypted: the stored value is decrypted and compared with the plain input.
                // Hashed: the input is hashed and compared with the stored hash. Clear: both are
                // compared as given. Encoding and decoding themselves follow the provider's
                // configured format, not the one named here.
                case MembershipPasswordFormat.Encrypted:
                    dbpwd = UnEncodePassword(dbpassword);
                    break;
                case MembershipPasswordFormat.Hashed:
                    newpassword = EncodePassword(password);
                    break;
            }

            // Ordinal string equality. In the Clear case, a null input matches only a null stored
            // value.
            if (newpassword == dbpwd)
            {
                return true;
            }

            return false;
        }
        #endregion

        //
        // EncodePassword
        //
        // Encrypts, Hashes, or leaves the password clear based on the PasswordFormat.
        //

        private string EncodePassword(string password)
        {
            var encodedPassword = password;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Clear:
                    break;
                case MembershipPasswordFormat.Encrypted:
                    // Encrypted: the UTF-16 bytes of the password are encrypted with the base
                    // class's EncryptPassword and stored as Base64.
                    encodedPassword =
                      Convert.ToBase64String(EncryptPassword(Encoding.Unicode.GetBytes(password)));
                    break;
                case MembershipPasswordFormat.Hashed:
                    // Hashed: an HMAC-SHA256 keyed with the ValidationKey bytes is taken over the
                    // password's UTF-16 bytes. The result depends only on the password and the
                    // key, which lets CheckPassword compare by equality; changing the validation
                    // key makes existing hashes stop matching.
                    var hash = new HMACSHA256();
                    hash.Key = HexToByte(machineKey.ValidationKey);
                    encodedPassword =
                      Convert.ToBase64String(hash.ComputeHash(Encoding.Unicode.GetBytes(password)));
                    break;
                default:
                    throw new ProviderException("Unsupported password format.");
            }

            return encodedPassword;
        }

        //
        // UnEncodePassword
        //
        // Decrypts or leaves the password clear based on the PasswordFormat.
        //

        private string UnEncodePassword(string encodedPassword)
        {
            var password = encodedPassword;

            switch (PasswordFormat)
            {
                case MembershipPasswordFormat.Clear:
                    break;
                case MembershipPasswordFormat.Encrypted:
                    // Reverses the Encrypted branch of EncodePassword: Base64 to bytes, then the
                    // base class's DecryptPassword, then UTF-16 text. Invalid Base64 throws
                    // FormatException.
                    password =
                      Encoding.Unicode.GetString(DecryptPassword(Convert.FromBase64String(password)));
                    break;
                case MembershipPasswordFormat.Hashed:
                    // A hash cannot be reversed, so GetPassword refuses Hashed providers before
                    // reaching this method.
                    throw new ProviderException("Cannot unencode a hashed password.");
                default:
                    throw new ProviderException("Unsupported password format.");
            }

            return password;
        }

        //
        // WriteToEventLog
        //
        // A helper function that writes the failed action to the trace output. The
        // exception detail is not written, to avoid private database details from
        // being returned to the browser. If a method does not return a status
        // or boolean indicating the action succeeded or failed, a generic exception is also 
        // thrown by the caller.
        //

        private void WriteToEventLog(Exception e, string action)
        {
            var message = "An exception occurred communicating with the data source.\n\n";
            message += "Action: " + action;



            // The message goes to System.Diagnostics.Trace through the alias declared at the top,
            // and reaches whatever listeners Trace has configured.
            Trace.Write(message);
        }

        #endregion
    }
}
