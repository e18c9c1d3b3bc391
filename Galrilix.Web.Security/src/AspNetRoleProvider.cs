/*
 * Stores ASP.NET roles as dot-separated paths such as "a.b.c", one role record per segment linked
 * by ParentID, under the application record that Initialize finds or creates. Initialize signs in
 * a call context and fills the application record, both held in static fields of
 * AspNetMembershipProvider; every other member works from copies of that context, so Initialize
 * must run first. Role names are resolved by findRole, which matches the first segment among root
 * roles and then walks the loaded sub-tree, while rolePath climbs parents to rebuild the dotted
 * name. Role membership queries count users of descendant roles as members of their ancestors.
 * TRACE is defined so that the Trace.Write call in WriteToEventLog is compiled in.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using System.Collections.Specialized;
using System.Configuration.Provider;
using System.Web;
using System.Web.Hosting;
using System.Web.Configuration;
using System.Diagnostics;
using System.Ext;
using GarreLix.RDB.Data.MembershipPlus;

namespace Galrilix.Web.Security
{
    public sealed class AspNetRoleProvider : RoleProvider
    {
        /// <summary>
        /// Used for the sign-in in Initialize and to format the match text in FindUsersInRole.
        /// </summary>
        private AspNetMemberServiceProxy svc = new AspNetMemberServiceProxy();

        #region private properties

        /// <summary>
        /// Reads and writes go to the static AspNetMembershipProvider.app, so this value is shared
        /// with that provider and is not held per instance.
        /// </summary>
        private Application_ app
        {
            get {return AspNetMembershipProvider.app;}
            set { AspNetMembershipProvider.app = value; }
        }
        /// <summary>
        /// Shared the same way as app; Initialize signs in only while this is still null.
        /// </summary>
        private CallContext _cctx
        {
            get {return AspNetMembershipProvider._cctx;}
            set { AspNetMembershipProvider._cctx = value; }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Name of the application record the roles belong to; filled in by Initialize.
        /// </summary>
        private string pApplicationName;
        /// <summary>
        /// Set only by Initialize, and only to true; otherwise it stays false.
        /// </summary>
        private bool pWriteExceptionsToEventLog;

        public override string ApplicationName
        {
            get { return pApplicationName; }
            set { pApplicationName = value; }
        }

        public bool WriteExceptionsToEventLog
        {
            get { return pWriteExceptionsToEventLog; }
            set { pWriteExceptionsToEventLog = value; }
        }

        #endregion

        /// <summary>
        /// Validates config, fills the two settings, then finds or creates the application record.
        /// A blank or whitespace applicationName falls back to the virtual path, and
        /// writeExceptionsToEventLog is on only for a case-insensitive "true".
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            // Verify that config isn't null
            if (config == null)
                throw new ArgumentNullException("config");

            // Assign the provider a default name if it doesn't have one
            if (name == null || name.Length == 0)
                name = "AspNetRoleServiceProvider";

            // Add a default "description" attribute to config if the attribute doesn't exist or is empty
            if (string.IsNullOrEmpty(config["description"]))
            {
                // Remove comes first because NameValueCollection.Add appends to an existing key,
                // so an empty value would be joined with the default text.
                config.Remove("description");
                config.Add("description", "Asp.Net Role Service Provider");
            }

            // Call the base class's Initialize method
            base.Initialize(name, config);

            // Initialize pApplicationName
            if (config["applicationName"] == null || config["applicationName"].Trim() == "")
                pApplicationName = HostingEnvironment.ApplicationVirtualPath;
            else
                pApplicationName = config["applicationName"];

            // Initialize pWriteExceptionsToEventLog
            if (config["writeExceptionsToEventLog"] != null)
                if (config["writeExceptionsToEventLog"].ToUpper() == "TRUE")
                    pWriteExceptionsToEventLog = true;

            // Get the current application
            lock (AspNetMembershipProvider.syncRoot)
            {
                // The shared lock stops two providers that initialize at once from both seeing a
                // null context and both signing in.
                if (_cctx == null)
                {
                    // The returned context becomes the shared one that every later CreateCopy
                    // starts from.
                    _cctx = svc.SignInService(new CallContext(), null);
                }

                // Apply overriding enabling control
                var overrideControl = _cctx.CreateCopy();
                // DirectDataAccess is set on the object CreateCopy returns, not on _cctx itself.
                overrideControl.DirectDataAccess = true;

                var appProxy = new Application_ServiceProxy();

                // The application is looked up by its name; when several match, the first is used.
                var allApps = appProxy.LoadEntityByNature(overrideControl, ApplicationName);
                if (allApps == null || allApps.Count == 0)
                {
                    // Reached only when no record with this name exists, so one is added with just
                    // its Name set.
                    overrideControl.OverrideExisting = true;
                    var apps = appProxy.AddOrUpdateEntities(overrideControl, new Application_Set(), new Application_[] { new Application_()
                                                                                                                      { Name = ApplicationName }
                    });

                    // app is kept only when exactly one change came back and IsValidUpdate accepts
                    // its status; any other outcome leaves it null and makes Initialize throw
                    // below.
                    this.app = (apps.ChangedEntities.Length == 1 && AspNetMembershipProvider.IsValidUpdate(apps.ChangedEntities[0].OpStatus)) ? apps.ChangedEntities[0].UpdatedItem : null;
                }
                else
                {
                    this.app = allApps[0];
                }
            }

            // Checked after the lock is released; null means neither the lookup nor the insert
            // produced a record.
            if (this.app == null)
            {
                throw new Exception("User Role provider initialization failed.");
            }
        }

        /// <summary>
        /// Creates each missing segment of a dotted path under the deepest segment that already
        /// exists; an existing full path is left alone. Example: with "a.b" stored, "a.b.c.d"
        /// leaves last at b, hierarchyIndex becomes 1, and the loop adds c under b and then d under
        /// c.
        /// </summary>
        public override void CreateRole(string rolename)
        {
            var cctx = _cctx.CreateCopy();
            var roleProxy = new RoleServiceProxy();

            try
            {
                Role last;
                if (findRole(rolename, out last) == null)
                {
                    int hierarchyIndex = -1;

                    // Trimmed and split the same way findRole does it, so indexes into path line
                    // up with the levels findRole matched.
                    rolename = rolename.Trim('.');
                    // Split path in to pieces
                    string[] path = rolename.Split('.');

                    // Counts the steps from last up to its root through the UpperRef links that
                    // findMatch set; that count is last's index in path. With no match at all,
                    // hierarchyIndex stays -1 and every segment is created starting from a new
                    // root.
                    if (last != null)
                    {
                        hierarchyIndex = 0;
                        var parentRef = last;
                        while (parentRef.UpperRef != null)
                        {
                            hierarchyIndex++;
                            parentRef = parentRef.UpperRef;
                        }
                    }

                    var roleSet = new RoleSet();

                    for (int i = hierarchyIndex + 1; i < path.Length; i++)
                    {
                        // The first new role hangs under the deepest match, or becomes a root when
                        // last is null; after that each hangs under the previous one.
                        var newRole = new Role()
                        {
                            ApplicationID = this.app.ID,
                            RoleName = path[i],
                            DisplayName = path[i],
                            Description = "",
                            ParentID = last == null ? null : (int?)last.ID
                        };

                        // Roles are saved one at a time because each saved item's ID is needed as
                        // the ParentID of the next segment.
                        var resp1 = roleProxy.AddOrUpdateEntities(cctx, roleSet, new Role[] { newRole });
                        newRole = resp1.ChangedEntities[0].UpdatedItem;
                        last = newRole;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are written to trace when the setting is on and are then thrown again
                // to the caller.
                if (WriteExceptionsToEventLog)
                    WriteToEventLog(e, "CreateRole");
                throw e;
            }
        }

        /// <summary>
        /// Returns true when the path resolves to a role and false otherwise. The populated check
        /// uses GetUsersInRole, which also counts members of descendant roles, so a role whose
        /// sub-roles have users is refused as well.
        /// </summary>
        public override bool DeleteRole(string rolename, bool throwOnPopulatedRole)
        {
            var cctx = _cctx.CreateCopy();
            var roleProxy = new RoleServiceProxy();

            try
            {
                var role = findRole(rolename);
                if (role != null)
                {
                    if (!throwOnPopulatedRole)
                    {
                        roleProxy.DeleteEntities(cctx, new RoleSet(), new Role[] { role });
                    }
                    else
                    {
                        string[] users = GetUsersInRole(rolename);
                        if (users == null || users.Length == 0)
                            roleProxy.DeleteEntities(cctx, new RoleSet(), new Role[] { role });
                        else
                            throw new ProviderException("Cannot delete a populated role.");
                    }
                }

                return role != null;
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                    WriteToEventLog(e, "DeleteRole");
                throw e;
            }
        }

        /// <summary>
        /// Every role name is resolved before any write, so an unknown role fails with nothing
        /// stored. Users are stored one at a time, so an unknown user later in the list leaves the
        /// earlier users' assignments in place.
        /// </summary>
        public override void AddUsersToRoles(string[] usernames, string[] rolenames)
        {
            // The comma check runs before any data access.
            foreach (string username in usernames)
                if (username.Contains(","))
                    throw new ArgumentException("User names cannot contain commas.");

            var cctx = _cctx.CreateCopy();
            var roleProxy = new RoleServiceProxy();

            try
            {
                var roles = new List<Role>();

                foreach (string rolename in rolenames)
                {
                    Role role = findRole(rolename);
                    if (role == null)
                        throw new ProviderException("Role name '" + rolename + "' is not found.");
                    roles.Add(role);
                }

                var userProxy = new UserServiceProxy();
                var userRoleProxy = new UsersInRoleServiceProxy();

                foreach (string username in usernames)
                {
                    // The first user returned for the name is used.
                    var users = userProxy.LoadEntityByNature(cctx, username);
                    if (users == null || users.Count == 0)
                        throw new ArgumentException("User '" + username + "' is not found.");

                    var user = users[0];

                    var usersInRole = new List<UsersInRole>();

                    foreach (Role role in roles)
                    {
                        var newUserRole = new UsersInRole();
                        newUserRole.RoleID = role.ID;
                        newUserRole.UserID = user.ID;

                        usersInRole.Add(newUserRole);
                    }

                    // One batch per user holds an assignment for every requested role.
                    userRoleProxy.AddOrUpdateEntities(cctx, new UsersInRoleSet(), usersInRole.ToArray());
                }

            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                    WriteToEventLog(e, "AddUsersToRoles");
                throw e;
            }
        }

        /// <summary>
        /// Unknown user or role names are skipped without error. Only direct assignment records are
        /// deleted, so a user still counts as a member of an ancestor through a remaining
        /// assignment to one of its sub-roles.
        /// </summary>
        public override void RemoveUsersFromRoles(string[] usernames, string[] rolenames)
        {
            var cctx = _cctx.CreateCopy();

            try
            {
                var users = new List<User>();
                foreach (string username in usernames)
                {
                    var user = findUser(username);
                    if (user != null)
                        users.Add(user);
                }

                var roles = new List<Role>();
                foreach (string rolename in rolenames)
                {
                    var role = findRole(rolename);
                    if (role != null)
                        roles.Add(role);
                }

                var userRoleProxy = new UsersInRoleServiceProxy();

                var toBeDelRef = new List<UsersInRole>();

                foreach (var user in users)
                {
                    foreach (var role in roles)
                    {
                        // The key is given as role ID then user ID, the same order IsUserInRole
                        // uses.
                        var usersInRole = userRoleProxy.LoadEntityByKey(cctx, role.ID, user.ID);
                        if (usersInRole != null)
                            toBeDelRef.Add(usersInRole);
                    }
                }

                // The delete call is skipped when no matching assignment was found.
                if (toBeDelRef.Count > 0)
                    userRoleProxy.DeleteEntities(cctx, new UsersInRoleSet(), toBeDelRef.ToArray());
            }
            catch (Exception e)
            {
                if (WriteExceptionsToEventLog)
                    WriteToEventLog(e, "RemoveUsersFromRoles");
                throw e;
            }
        }


        /// <summary>
        /// Each role returned by MaterializeAllRoles is turned into its dotted path. This method
        /// has no catch block, so its failures are not traced.
        /// </summary>
        public override string[] GetAllRoles()
        {
            var cctx = _cctx.CreateCopy();
            var appProxy = new Application_ServiceProxy();

            var roots = appProxy.MaterializeAllRoles(cctx, this.app);

            var strl = new List<string>();
            foreach (var r in roots)
            {
                strl.Add(rolePath(r));
            }

            return strl.ToArray();
        }


        /// <summary>
        /// Returns the user's directly assigned roles together with all of their ancestors, each as
        /// a dotted path with duplicates removed. Example: a user assigned to "a.b.c" gets "a",
        /// "a.b" and "a.b.c". An unknown user gets an empty array.
        /// </summary>
        public override string[] GetRolesForUser(string username)
        {
            var cctx = _cctx.CreateCopy();
            var user = findUser(username);
            if (user == null)
                return new string[0];

            var roleProxy = new RoleServiceProxy();

            var expr = new QueryExpresion();
            expr.OrderTks = new List<QToken>(new QToken[]{ new QToken() {TkName="RoleName"}});
            // The tokens form ApplicationID == app ID && UsersInRole.UserID == user ID, with
            // results sorted by RoleName.
            expr.FilterTks = new List<QToken>(new QToken[]{ new QToken() {TkName = "ApplicationID"},
                                                                new QToken() {TkName = "=="},
                                                                new QToken() {TkName = "\""+this.app.ID+"\""},
                                                                new QToken() {TkName = "&&"},
                                                                new QToken() {TkName = "UsersInRole."},
                                                                new QToken() {TkName = "UserID"},
                                                                new QToken() {TkName = "=="},
                                                                new QToken() {TkName = "\""+user.ID+"\""}
                                                                });
            var roles = roleProxy.QueryDatabase(cctx, new RoleSet(), expr);

            var strl = new List<string>();
            foreach (var role in roles)
            {
                // A root role's path is just its own name, so no parent lookup is needed.
                if (!role.ParentID.HasValue)
                {
                    string p = rolePath(role);
                    if (!strl.Contains(p))
                        strl.Add(p);
                    continue;
                }

                // The stack holds the role and then its ancestors, so popping yields the root
                // first and ancestors are added before their descendants.
                var stk = new Stack<Role>();

                var currLevelRef = role;
                while (currLevelRef != null)
                {
                    stk.Push(currLevelRef);
                    // The loop ends once MaterializeUpperRef gives null. Each parent is stored in
                    // UpperRef so the later rolePath calls need no further lookups.
                    var prntRef = roleProxy.MaterializeUpperRef(cctx, currLevelRef);
                    currLevelRef.UpperRef = prntRef;
                    currLevelRef = prntRef;
                }

                while (stk.Count > 0)
                {
                    string p = rolePath(stk.Pop());
                    if (!strl.Contains(p))
                        strl.Add(p);
                }
            }

            return strl.ToArray();
        }

        /// <summary>
        /// Loads the sub-tree below the role and collects usernames depth first, the role's own
        /// members before those of its children. A user assigned at several levels appears once for
        /// each level.
        /// </summary>
        public override string[] GetUsersInRole(string rolename)
        {
            var cctx = _cctx.CreateCopy();

            var role = findRole(rolename);
            if (role == null)
                return new string[0];

            var roleProxy = new RoleServiceProxy();

            var ra = roleProxy.LoadEntityHierarchyRecurs(cctx, role, 0, -1);

            var users = new List<string>();

            _getUserInRole(cctx, ra, users);

            return users.ToArray();
        }

        /// <summary>
        /// Adds the direct members of ra's role, ordered by Username, then recurses into each
        /// child.
        /// </summary>
        private void _getUserInRole(CallContext cctx, EntityAbs<Role> ra, List<string> usersinrole)
        {
            var userProxy = new UserServiceProxy();

            var expr = new QueryExpresion();
            expr.OrderTks = new List<QToken>(new QToken[] { new QToken() { TkName = "Username" } });
            expr.FilterTks = new List<QToken>(new QToken[] { new QToken() { TkName = "UsersInRole."},
                                                                new QToken() {TkName = "RoleID"},
                                                                new QToken() {TkName = "=="},
                                                                new QToken() {TkName = ra.DataBehind.ID+""}
                                                                });
            var users = userProxy.QueryDatabase(cctx, new UserSet(), expr);

            foreach (var u in users)
            {
                usersinrole.Add(u.Username);
            }

            // A leaf role has no ChildEntities, which ends the recursion.
            if (ra.ChildEntities == null)
                return;

            foreach (var childAbs in ra.ChildEntities)
            {
                _getUserInRole(cctx, childAbs, usersinrole);
            }
        }

        /// <summary>
        /// First checks for a direct assignment record; if none exists it falls back to
        /// GetUsersInRole, which includes sub-roles. Example: a user assigned only to "a.b" has no
        /// record for "a", but appears in GetUsersInRole("a"), so the result is true. The fallback
        /// compares usernames with exact case.
        /// </summary>
        public override bool IsUserInRole(string username, string rolename)
        {
            var cctx = _cctx.CreateCopy();

            User user = findUser(username);
            if (user == null)
                return false;

            Role role = findRole(rolename);
            if (role == null)
                return false;

            var userRoleProxy = new UsersInRoleServiceProxy();

            var userRoleRef = userRoleProxy.LoadEntityByKey(cctx, role.ID, user.ID);
            if (userRoleRef != null)
                return true;

            var usersinrole = this.GetUsersInRole(rolename);

            if (usersinrole.Where((d) => d == username).Any())
                return true;

            return false;
        }

        /// <summary>
        /// True only when every segment of the dotted path resolves.
        /// </summary>
        public override bool RoleExists(string rolename)
        {
            var role = findRole(rolename);
            return (role == null)?false:true;
        }

        /// <summary>
        /// Unlike GetUsersInRole, this matches only users assigned directly to the role, whose
        /// Username contains the formatted match text, sorted by Username.
        /// </summary>
        public override string[] FindUsersInRole(string rolename, string usernameToMatch)
        {
            var cctx = _cctx.CreateCopy();

            Role role = findRole(rolename);
            if (role == null)
                return new string[0];

            var userProxy = new UserServiceProxy();

            var expr = new QueryExpresion();
            expr.OrderTks = new List<QToken>(new QToken[] { new QToken() { TkName = "Username" } });
            expr.FilterTks = new List<QToken>(new QToken[] { new QToken() { TkName = "UsersInRole."},
                                                                new QToken() {TkName = "RoleID"},
                                                                new QToken() {TkName = "=="},
                                                                new QToken() {TkName = role.ID+""},
                                                                new QToken() {TkName = "&&"},
                                                                new QToken() {TkName = "Username"},
                                                                new QToken() {TkName = "contains"},
                                                                new QToken() {TkName = svc.FormatRepoString(usernameToMatch)}
            });
            var users = userProxy.QueryDatabase(cctx, new UserSet(), expr);

            var strl = new List<string>();
            foreach (var u in users)
            {
                strl.Add(u.Username);
            }

            return strl.ToArray();
        }

        #region private method
        /// <summary>
        /// Overload for callers that need only the full match and not the deepest partial match.
        /// </summary>
        private Role findRole(string rolename)
        {
            Role last;
            return findRole(rolename, out last);
        }

        /// <summary>
        /// Returns the role at the full dotted path or null. last receives the deepest matched
        /// segment even when the full path fails, which CreateRole uses; a null or empty name
        /// returns null with last null.
        /// </summary>
        private Role findRole(string rolename, out Role last)
        {
            last = null;

            if (string.IsNullOrEmpty(rolename))
                return null;

            var cctx = _cctx.CreateCopy();

            // Leading and trailing dots are ignored, so ".a.b." resolves like "a.b".
            rolename = rolename.Trim('.');

            // Split path in to pieces
            string[] path = rolename.Split('.');

            var roleProxy = new RoleServiceProxy();

            // first level entering 
            var expr = new QueryExpresion();
            // Only root roles (ParentID is null) of this application are candidates for the first
            // segment.
            expr.OrderTks = new List<QToken>(new QToken[] { new QToken() { TkName = "RoleName" } });
            expr.FilterTks = new List<QToken>(new QToken[] { new QToken() { TkName = "ApplicationID"},
                                                                new QToken() {TkName = "=="},
                                                                new QToken() {TkName = "\""+this.app.ID+"\""},
                                                                new QToken() {TkName = "&&"},
                                                                new QToken() {TkName = "ParentID"},
                                                                new QToken() {TkName = "is null"}
            });
            var roles = roleProxy.QueryDatabase(cctx, new RoleSet(), expr);
            // The first root whose name equals path[0] wins, with exact case; any later root with
            // the same name is never reached.
            foreach (var role in roles)
            {
                if (role.RoleName == path[0])
                {
                    if (path.Length > 1)
                    {
                        // The whole sub-tree is loaded once, and findMatch then walks it in
                        // memory.
                        var ra = roleProxy.LoadEntityFullHierarchyRecurs(cctx, role);
                        // last starts at the root so that a path failing at its second segment
                        // still reports the root as the deepest match.
                        last = ra.DataBehind;
                        return findMatch(ra, path, 1, ref last);
                    }
                    else
                    {
                        last = role;
                        return role;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// At level lev, takes the first child named path[lev], links it to the previous match
        /// through UpperRef, and either returns it at the last segment or descends. On a miss it
        /// returns null and leaves last at the deepest match.
        /// </summary>
        private Role findMatch(EntityAbs<Role> ra, string[] path, int lev, ref Role last)
        {
            if (ra.ChildEntities != null)
            {
                foreach (var child in ra.ChildEntities)
                {
                    if (child.DataBehind.RoleName == path[lev])
                    {
                        // This link gives CreateRole a chain of UpperRef values up to the root for
                        // counting depth.
                        child.DataBehind.UpperRef = last;
                        last = child.DataBehind;

                        if (lev == path.Length - 1)
                            // reach the deepest level
                            return child.DataBehind;

                        return findMatch(child, path, lev + 1, ref last);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first user matching the name, or null when there is none.
        /// </summary>
        private User findUser(string name)
        {
            var userProxy = new UserServiceProxy();
            var cands = userProxy.LoadEntityByNature(_cctx.CreateCopy(), name);
            if (cands == null || cands.Count == 0)
                return null;

            return cands[0];
        }

        /// <summary>
        /// Builds the dotted path by prepending each parent's name while ParentID has a value.
        /// Missing parents are loaded and stored in UpperRef, and the proxy is created only on the
        /// first such load. Example: c under b under a gives "b.c" and then "a.b.c".
        /// </summary>
        private string rolePath(Role r)
        {
            RoleServiceProxy roleProxy = null;
            string path = r.RoleName;
            while (r.ParentID.HasValue)
            {
                if (r.UpperRef == null)
                {
                    if (roleProxy == null)
                        roleProxy = new RoleServiceProxy();
                    r.UpperRef = roleProxy.MaterializeUpperRef(_cctx.CreateCopy(), r);
                }
                path = r.UpperRef.RoleName + "." + path;
                r = r.UpperRef;
            }
            return path;
        }

        /// <summary>
        /// Writes the action name to the Trace listeners; the TRACE define at the top keeps this
        /// call from being compiled out.
        /// </summary>
        private void WriteToEventLog(Exception e, string action)
        {
            string message = "An exception occurred communicating with the data source.\n\n";
            message += "Action: " + action;
            
            Trace.Write(message);
        }
        #endregion
    }
}
