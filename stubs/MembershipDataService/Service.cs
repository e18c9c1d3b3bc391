/*
 * Stand-in for the membership data service: serves the operations its clients call from the
 * in-memory Store. Sign-in is not rebuilt: SignInService hands back a fresh CallContext.
 */
using System;
using System.Collections.Generic;
using System.Ext;
using System.Linq;
using System.ServiceModel;
using GarreLix.RDB.Data.MembershipPlus;

namespace MembershipDataServiceStub
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
	public class DataService : IAspNetMemberService2, IApplication_Service2, IRoleService2, IUserService2, IUserAppMemberService2,
		IUsersInRoleService2, IUserProfileService2, IUserProfileTypeService2, ICommunicationTypeService2, IUserDetailService2, IUsersRoleHistoryService2
	{
		readonly Store store = new Store();

		T Locked<T>(Func<T> f) { lock (store.Sync) return f(); }

		ChangeOpResults<R> Save<T, R>(T[] entities) where T : class where R : class, IUpdateResult, new()
		{
			return Locked(() =>
			{
				var results = new List<R>();
				foreach (var e in entities ?? new T[0])
				{
					var r = new R();
					r.OpStatus = store.Save(e);
					typeof(R).GetProperty("UpdatedItem").SetValue(r, e, null);
					results.Add(r);
					var user = e as User;
					if (user != null && user.ChangedUserAppMembers != null)
					{
						foreach (var m in user.ChangedUserAppMembers)
							store.Save(m);
						user.ChangedUserAppMembers = null;
					}
				}
				return new ChangeOpResults<R> { ChangedEntities = results.ToArray(), OpMsgs = new OperationResults { OpMsgs = new List<string>() } };
			});
		}

		OperationResults Delete<T>(T[] entities) where T : class
		{
			return Locked(() =>
			{
				var msgs = new List<string>();
				foreach (var e in (entities ?? new T[0]).Where(x => x != null))
				{
					var role = e as Role;
					if (role != null)
					{
						// a role goes with the roles below it and its assignments
						foreach (var child in store.All<Role>().Where(r => r.ParentID == role.ID).ToList())
							Delete(new[] { child });
						store.Table(typeof(UsersInRole)).RemoveAll(x => ((UsersInRole)x).RoleID == role.ID);
					}
					msgs.Add((store.Delete(e) ? "deleted " : "not found ") + typeof(T).Name);
				}
				return new OperationResults { OpMsgs = msgs };
			});
		}

		List<T> Query<T>(QueryExpresion qexpr) { return Locked(() => WithRefs(store.Query<T>(qexpr))); }

		long Count<T>(QueryExpresion qexpr) { return Locked(() => (long)store.Query<T>(qexpr).Count); }

		// a profile is sent with its user, which the profile provider reads
		List<T> WithRefs<T>(List<T> items)
		{
			foreach (var p in items.OfType<UserProfile>())
				p.UserRef = (User)store.Upper(p, "UserRef");
			return items;
		}

		List<T> After<T>(QueryExpresion qexpr, T prevlast) where T : class
		{
			var all = Query<T>(qexpr);
			if (prevlast == null)
				return all;
			var keys = Store.KeyNames(typeof(T));
			int i = all.FindIndex(x => keys.All(k => Equals(Store.Get(x, k), Store.Get(prevlast, k))));
			return all.Skip(i + 1).ToList();
		}

		List<T> PageItems<T>(QueryExpresion qexpr, T prevlast, int pageSize) where T : class
		{
			return After(qexpr, prevlast).Take(pageSize).ToList();
		}

		// splits what follows prevlast into pages of pageSize, blockSize pages at the most
		List<List<T>> Pages<T>(QueryExpresion qexpr, T prevlast, int pageSize, int blockSize, out bool last) where T : class
		{
			var rest = After(qexpr, prevlast);
			var pages = new List<List<T>>();
			for (int i = 0; i < rest.Count && pages.Count < blockSize; i += pageSize)
				pages.Add(rest.Skip(i).Take(pageSize).ToList());
			last = pages.Sum(p => p.Count) >= rest.Count;
			return pages;
		}

		T Key<T>(params object[] key) where T : class { return Locked(() => store.Find<T>(key)); }

		IEnumerable<T> Constrained<T>(QueryExpresion qexpr, params KeyValuePair<string, object>[] wraps)
		{
			return Query<T>(qexpr).Where(e => wraps.All(w => Equals(Convert.ToString(Store.Get(e, w.Key)), Convert.ToString(w.Value)))).ToList();
		}

		static KeyValuePair<string, object>[] Wraps(params object[] nameAndWrap)
		{
			var l = new List<KeyValuePair<string, object>>();
			for (int i = 0; i < nameAndWrap.Length; i += 2)
				if (nameAndWrap[i + 1] != null)
					l.Add(new KeyValuePair<string, object>((string)nameAndWrap[i], nameAndWrap[i + 1].GetType().GetProperty("KeyValue").GetValue(nameAndWrap[i + 1], null)));
			return l.ToArray();
		}

		EntityAbs<Role> Hierarchy(Role role, int levels)
		{
			var node = new EntityAbs<Role> { DataBehind = role };
			if (levels != 0)
			{
				var children = store.All<Role>().Where(r => r.ParentID == role.ID).ToList();
				if (children.Count > 0)
					node.ChildEntities = children.Select(c => Hierarchy(c, levels - 1)).ToList();
			}
			return node;
		}

		CallContext IAspNetMemberService2.SignInService(CallContext cntx, CallerCredentials credentials)
		{
			var c = cntx ?? new CallContext();
			c.SignInID = Guid.NewGuid().ToString();
			c.CallerName = credentials == null ? null : credentials.UserName_;
			return c;
		}

		// Application_
		ChangeOpResults<Application_UpdateResult> IApplication_Service2.AddOrUpdateEntities(CallContext cntx, Application_Set set, Application_[] entities) { return Save<Application_, Application_UpdateResult>(entities); }
		IEnumerable<Role> IApplication_Service2.MaterializeAllRoles(CallContext cntx, Application_ entity) { return Locked(() => store.All<Role>().Where(r => r.ApplicationID == entity.ID).ToList()); }
		List<Application_> IApplication_Service2.LoadEntityByNature(CallContext cntx, string _Name) { return Locked(() => store.All<Application_>().Where(a => a.Name == _Name).ToList()); }

		// Role
		ChangeOpResults<RoleUpdateResult> IRoleService2.AddOrUpdateEntities(CallContext cntx, RoleSet set, Role[] entities) { return Save<Role, RoleUpdateResult>(entities); }
		OperationResults IRoleService2.DeleteEntities(CallContext cntx, RoleSet set, Role[] entities) { return Delete(entities); }
		IEnumerable<Role> IRoleService2.QueryDatabase(CallContext cntx, RoleSet set, QueryExpresion qexpr) { return Query<Role>(qexpr); }
		Role IRoleService2.MaterializeUpperRef(CallContext cntx, Role entity) { return Locked(() => (Role)store.Upper(entity, "UpperRef")); }
		EntityAbs<Role> IRoleService2.LoadEntityHierarchyRecurs(CallContext cntx, Role entity, int uplev, int lowlev) { return Locked(() => Hierarchy(store.Find<Role>(entity.ID) ?? entity, lowlev)); }
		EntityAbs<Role> IRoleService2.LoadEntityFullHierarchyRecurs(CallContext cntx, Role entity) { return Locked(() => Hierarchy(store.Find<Role>(entity.ID) ?? entity, -1)); }

		// User
		ChangeOpResults<UserUpdateResult> IUserService2.AddOrUpdateEntities(CallContext cntx, UserSet set, User[] entities) { return Save<User, UserUpdateResult>(entities); }
		void IUserService2.EnqueueNewOrUpdateEntities(CallContext cntx, UserSet set, User[] entities) { Save<User, UserUpdateResult>(entities); }
		OperationResults IUserService2.DeleteEntities(CallContext cntx, UserSet set, User[] entities) { return Delete(entities); }
		UserPageBlock IUserService2.NextPageBlock(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast)
		{
			bool last;
			var pages = Pages(qexpr, prevlast, set.PageSize_, set.PageBlockSize, out last);
			return new UserPageBlock { BlockCount = pages.Count, IsLastBlock = last, Pages = pages.Select((p, i) => new UserPage(i) { FirstItem = p.First(), LastItem = p.Last(), IsLastPage = last && i == pages.Count - 1 }).ToArray() };
		}
		IEnumerable<User> IUserService2.GetPageItems(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast) { return PageItems(qexpr, prevlast, set.PageSize_); }
		long IUserService2.QueryEntityCount(CallContext cntx, UserSet set, QueryExpresion qexpr) { return Count<User>(qexpr); }
		IEnumerable<User> IUserService2.QueryDatabase(CallContext cntx, UserSet set, QueryExpresion qexpr) { return Query<User>(qexpr); }
		IEnumerable<UserAppMember> IUserService2.MaterializeAllUserAppMembers(CallContext cntx, User entity) { return Locked(() => store.Related(entity, "UserAppMember").Cast<UserAppMember>().ToList()); }
		User IUserService2.LoadEntityByKey(CallContext cntx, string _ID) { return Key<User>(_ID); }
		List<User> IUserService2.LoadEntityByNature(CallContext cntx, string _Username) { return Locked(() => store.All<User>().Where(u => u.Username == _Username).ToList()); }

		// UserAppMember
		ChangeOpResults<UserAppMemberUpdateResult> IUserAppMemberService2.AddOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities) { return Save<UserAppMember, UserAppMemberUpdateResult>(entities); }
		void IUserAppMemberService2.EnqueueNewOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities) { Save<UserAppMember, UserAppMemberUpdateResult>(entities); }
		OperationResults IUserAppMemberService2.DeleteEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities) { return Delete(entities); }
		long IUserAppMemberService2.QueryEntityCount(CallContext cntx, UserAppMemberSet set, QueryExpresion qexpr) { return Count<UserAppMember>(qexpr); }
		IEnumerable<UserAppMember> IUserAppMemberService2.ConstraintQuery(CallContext cntx, UserAppMemberSet set, UserAppMemberSetConstraints constraints, QueryExpresion qexpr) { return Constrained<UserAppMember>(qexpr, Wraps("ApplicationID", constraints.ApplicationIDWrap, "UserID", constraints.UserIDWrap)); }
		UserAppMember IUserAppMemberService2.LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID) { return Key<UserAppMember>(_ApplicationID, _UserID); }
		string IUserAppMemberService2.LoadEntityComment(CallContext cntx, string _ApplicationID, string _UserID) { var m = Key<UserAppMember>(_ApplicationID, _UserID); return m == null ? null : m.Comment; }

		// UsersInRole
		ChangeOpResults<UsersInRoleUpdateResult> IUsersInRoleService2.AddOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities)
		{
			foreach (var e in entities ?? new UsersInRole[0])
				if (e.AssignDate == default(DateTime))
					e.AssignDate = DateTime.UtcNow;
			return Save<UsersInRole, UsersInRoleUpdateResult>(entities);
		}
		OperationResults IUsersInRoleService2.DeleteEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities) { return Delete(entities); }
		IEnumerable<UsersInRole> IUsersInRoleService2.ConstraintQuery(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr) { return Constrained<UsersInRole>(qexpr, Wraps("RoleID", constraints.RoleIDWrap, "UserID", constraints.UserIDWrap)); }
		UsersInRole IUsersInRoleService2.LoadEntityByKey(CallContext cntx, int _RoleID, string _UserID) { return Key<UsersInRole>(_RoleID, _UserID); }

		// UserProfile
		ChangeOpResults<UserProfileUpdateResult> IUserProfileService2.AddOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities)
		{
			// a new profile may bring its type along: store the type first, or take the stored one
			foreach (var p in (entities ?? new UserProfile[0]).Where(x => x.TypeID == 0 && x.UserProfileTypeRef != null))
			{
				var t = p.UserProfileTypeRef;
				var found = Locked(() => store.All<UserProfileType>().FirstOrDefault(x => x.ClrType == t.ClrType && x.SerializeType == t.SerializeType && x.SerializationProvider == t.SerializationProvider));
				if (found == null)
					Save<UserProfileType, UserProfileTypeUpdateResult>(new[] { found = t });
				p.TypeID = found.ID;
				p.UserProfileTypeRef = null;
			}
			return Save<UserProfile, UserProfileUpdateResult>(entities);
		}
		void IUserProfileService2.EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities) { ((IUserProfileService2)this).AddOrUpdateEntities(cntx, set, entities); }
		OperationResults IUserProfileService2.DeleteEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities) { return Delete(entities); }
		UserProfilePageBlock IUserProfileService2.NextPageBlock(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast)
		{
			bool last;
			var pages = Pages(qexpr, prevlast, set.PageSize_, set.PageBlockSize, out last);
			return new UserProfilePageBlock { BlockCount = pages.Count, IsLastBlock = last, Pages = pages.Select((p, i) => new UserProfilePage(i) { FirstItem = p.First(), LastItem = p.Last(), IsLastPage = last && i == pages.Count - 1 }).ToArray() };
		}
		IEnumerable<UserProfile> IUserProfileService2.GetPageItems(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast) { return PageItems(qexpr, prevlast, set.PageSize_); }
		long IUserProfileService2.QueryEntityCount(CallContext cntx, UserProfileSet set, QueryExpresion qexpr) { return Count<UserProfile>(qexpr); }
		IEnumerable<UserProfile> IUserProfileService2.QueryDatabase(CallContext cntx, UserProfileSet set, QueryExpresion qexpr) { return Query<UserProfile>(qexpr); }
		IEnumerable<UserProfile> IUserProfileService2.ConstraintQuery(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr) { return Constrained<UserProfile>(qexpr, Wraps("ApplicationID", constraints.ApplicationIDWrap, "TypeID", constraints.TypeIDWrap, "UserID", constraints.UserIDWrap)); }
		byte[] IUserProfileService2.LoadEntityBinaryValue(CallContext cntx, long _ID) { var p = Key<UserProfile>(_ID); return p == null ? null : p.BinaryValue; }
		string IUserProfileService2.LoadEntityStringValue(CallContext cntx, long _ID) { var p = Key<UserProfile>(_ID); return p == null ? null : p.StringValue; }

		// UserProfileType
		ChangeOpResults<UserProfileTypeUpdateResult> IUserProfileTypeService2.AddOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities) { return Save<UserProfileType, UserProfileTypeUpdateResult>(entities); }
		OperationResults IUserProfileTypeService2.DeleteEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities) { return Delete(entities); }
		long IUserProfileTypeService2.QueryEntityCount(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr) { return Count<UserProfileType>(qexpr); }
		IEnumerable<UserProfileType> IUserProfileTypeService2.QueryDatabase(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr) { return Query<UserProfileType>(qexpr); }
		UserProfileType IUserProfileTypeService2.LoadEntityByKey(CallContext cntx, int _ID) { return Key<UserProfileType>(_ID); }
		List<UserProfileType> IUserProfileTypeService2.LoadEntityByNature(CallContext cntx, string _ClrType, string _SerializationProvider, string _SerializeType)
		{
			return Locked(() => store.All<UserProfileType>().Where(t => t.ClrType == _ClrType && t.SerializationProvider == _SerializationProvider && t.SerializeType == _SerializeType).ToList());
		}

		// CommunicationType
		ChangeOpResults<CommunicationTypeUpdateResult> ICommunicationTypeService2.AddOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities) { return Save<CommunicationType, CommunicationTypeUpdateResult>(entities); }
		OperationResults ICommunicationTypeService2.DeleteEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities) { return Delete(entities); }
		long ICommunicationTypeService2.QueryEntityCount(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr) { return Count<CommunicationType>(qexpr); }
		IEnumerable<CommunicationType> ICommunicationTypeService2.QueryDatabase(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr) { return Query<CommunicationType>(qexpr); }
		CommunicationType ICommunicationTypeService2.LoadEntityByKey(CallContext cntx, int _ID) { return Key<CommunicationType>(_ID); }

		// UserDetail
		ChangeOpResults<UserDetailUpdateResult> IUserDetailService2.AddOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities) { return Save<UserDetail, UserDetailUpdateResult>(entities); }
		OperationResults IUserDetailService2.DeleteEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities) { return Delete(entities); }
		long IUserDetailService2.QueryEntityCount(CallContext cntx, UserDetailSet set, QueryExpresion qexpr) { return Count<UserDetail>(qexpr); }
		IEnumerable<UserDetail> IUserDetailService2.QueryDatabase(CallContext cntx, UserDetailSet set, QueryExpresion qexpr) { return Query<UserDetail>(qexpr); }
		UserDetail IUserDetailService2.LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID) { return Key<UserDetail>(_ApplicationID, _UserID); }

		// UsersRoleHistory
		ChangeOpResults<UsersRoleHistoryUpdateResult> IUsersRoleHistoryService2.AddOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities) { return Save<UsersRoleHistory, UsersRoleHistoryUpdateResult>(entities); }
		OperationResults IUsersRoleHistoryService2.DeleteEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities) { return Delete(entities); }
		long IUsersRoleHistoryService2.QueryEntityCount(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr) { return Count<UsersRoleHistory>(qexpr); }
		IEnumerable<UsersRoleHistory> IUsersRoleHistoryService2.QueryDatabase(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr) { return Query<UsersRoleHistory>(qexpr); }
		UsersRoleHistory IUsersRoleHistoryService2.LoadEntityByKey(CallContext cntx, int _ID) { return Key<UsersRoleHistory>(_ID); }
	}
}
