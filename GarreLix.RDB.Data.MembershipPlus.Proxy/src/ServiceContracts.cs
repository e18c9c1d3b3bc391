/*
 * The WCF service contracts of the membership data service: one operation for each call its
 * proxy makes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Ext;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// ServiceContract makes this interface a WCF contract; only members with OperationContract
	/// become operations, each named after its method, so two operations in one contract may not
	/// share a name, though separate contracts may.
	/// </summary>
	[ServiceContract]
	public interface ICommunicationTypeService2
	{
		/// <summary>
		/// GetSetInfo takes a filter string and returns the set type, the same type the following
		/// operations take as their set argument.
		/// </summary>
		[OperationContract]
		CommunicationTypeSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<CommunicationTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities);

		/// <summary>
		/// Without IsOneWay, a void operation is still request-reply: the client waits for the
		/// service to finish and receives its faults, it just gets no data back.
		/// </summary>
		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities);

		/// <summary>
		/// DeleteEntities takes an entity array like AddOrUpdateEntities but returns plain
		/// OperationResults rather than the generic ChangeOpResults of update results.
		/// </summary>
		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities);

		/// <summary>
		/// NextPageBlock and GetPageItems take the same four arguments; the position in the query
		/// is passed as prevlast, an entity of the set's own type rather than a page number, and
		/// the two differ only in returning a page block or a sequence.
		/// </summary>
		[OperationContract]
		CommunicationTypePageBlock NextPageBlock(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, CommunicationType prevlast);

		[OperationContract]
		IEnumerable<CommunicationType> GetPageItems(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, CommunicationType prevlast);

		/// <summary>
		/// Int64 here and long in other contracts are one type, as are System.Int32 and int or
		/// System.String and string, so these spellings change nothing on the wire.
		/// </summary>
		[OperationContract]
		Int64 QueryEntityCount(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr);

		/// <summary>
		/// An IEnumerable result is enumerated in full when the service serializes it, so the
		/// client gets the whole result in one reply; QueryDatabaseLimited takes a maxRecords count
		/// in addition.
		/// </summary>
		[OperationContract]
		IEnumerable<CommunicationType> QueryDatabase(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<CommunicationType> QueryDatabaseLimited(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, int maxRecords);

		/// <summary>
		/// Each related set comes in two forms: MaterializeCommunications returns the set type,
		/// MaterializeAllCommunications a sequence of the entities themselves.
		/// </summary>
		[OperationContract]
		CommunicationSet MaterializeCommunications(CallContext cntx, CommunicationType entity);

		[OperationContract]
		IEnumerable<Communication> MaterializeAllCommunications(CallContext cntx, CommunicationType entity);

		/// <summary>
		/// The key here is one Int32 _ID; each contract declares its own key parameters, for
		/// example an int and a string for UsersInRole or an Int64 for UserProfile.
		/// </summary>
		[OperationContract]
		CommunicationType LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID);

		/// <summary>
		/// Arguments are serialized by value, and a null array and an empty array are distinct
		/// values on the wire, so excludedSets and futherDrillSets arrive at the service as the
		/// client passed them.
		/// </summary>
		[OperationContract]
		CommunicationType LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		/// <summary>
		/// LoadEntityByNature here takes the same _ID as LoadEntityByKey but returns a List, so its
		/// result can hold several entities or none.
		/// </summary>
		[OperationContract]
		List<CommunicationType> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID);

		/// <summary>
		/// GetNextSorterOps and GetNextFilterOps have identical signatures in every contract of
		/// this file that declares them; sorters is a List of QToken, while the filter variant
		/// takes the current QueryExpresion and a token string.
		/// </summary>
		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// Unlike ICommunicationTypeService2, this contract adds constraint operations, which take a
	/// UsersInRoleSetConstraints object next to the query expression.
	/// </summary>
	[ServiceContract]
	public interface IUsersInRoleService2
	{
		[OperationContract]
		UsersInRoleSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UsersInRoleUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities);

		[OperationContract]
		UsersInRolePageBlock NextPageBlock(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, UsersInRole prevlast);

		[OperationContract]
		IEnumerable<UsersInRole> GetPageItems(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, UsersInRole prevlast);

		[OperationContract]
		long QueryEntityCount(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersInRole> QueryDatabase(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersInRole> QueryDatabaseLimited(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, int maxRecords);

		/// <summary>
		/// ConstraintQueryEntityCount returns a long like QueryEntityCount but also takes the
		/// constraints object.
		/// </summary>
		[OperationContract]
		long ConstraintQueryEntityCount(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr);

		/// <summary>
		/// ConstraintsFindMatches takes an array of constraint sets in one call and returns an
		/// array of ConstraintsPtr, not entities.
		/// </summary>
		[OperationContract]
		ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints[] cnstSets, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersInRole> ConstraintQuery(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersInRole> ConstraintQueryLimited(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		Role MaterializeRoleRef(CallContext cntx, UsersInRole entity);

		/// <summary>
		/// Two operations return a User from one UsersInRole, suffixed _UserID and _AdminID; they
		/// need separate names because operation names within a contract must be unique.
		/// </summary>
		[OperationContract]
		User MaterializeUser_UserID(CallContext cntx, UsersInRole entity);

		[OperationContract]
		User MaterializeUser_AdminID(CallContext cntx, UsersInRole entity);

		[OperationContract]
		UsersInRoleSetConstraintsColl QuerySetConstraints(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, int max, string nextId);

		/// <summary>
		/// The UsersInRole key is two values, int _RoleID then string _UserID;
		/// LoadEntityGraphRecurs and LoadEntityByNature take the same pair in the same order.
		/// </summary>
		[OperationContract]
		UsersInRole LoadEntityByKey(CallContext cntx, int _RoleID, string _UserID);

		[OperationContract]
		UsersInRole LoadEntityGraphRecurs(CallContext cntx, int _RoleID, string _UserID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		[OperationContract]
		List<UsersInRole> LoadEntityByNature(CallContext cntx, int _RoleID, string _UserID);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// IUserProfileTypeService2 has no constraint operations, only the set, paging, query and
	/// materialize operations.
	/// </summary>
	[ServiceContract]
	public interface IUserProfileTypeService2
	{
		[OperationContract]
		UserProfileTypeSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UserProfileTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities);

		[OperationContract]
		UserProfileTypePageBlock NextPageBlock(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, UserProfileType prevlast);

		[OperationContract]
		IEnumerable<UserProfileType> GetPageItems(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, UserProfileType prevlast);

		[OperationContract]
		long QueryEntityCount(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfileType> QueryDatabase(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfileType> QueryDatabaseLimited(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		UserProfileSet MaterializeUserProfiles(CallContext cntx, UserProfileType entity);

		[OperationContract]
		IEnumerable<UserProfile> MaterializeAllUserProfiles(CallContext cntx, UserProfileType entity);

		[OperationContract]
		UserProfileType LoadEntityByKey(CallContext cntx, int _ID);

		[OperationContract]
		UserProfileType LoadEntityGraphRecurs(CallContext cntx, int _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		/// <summary>
		/// LoadEntityByNature here takes three strings instead of the int key, so types can be
		/// looked up by _ClrType, _SerializationProvider and _SerializeType without knowing _ID.
		/// </summary>
		[OperationContract]
		List<UserProfileType> LoadEntityByNature(CallContext cntx, string _ClrType, string _SerializationProvider, string _SerializeType);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// IUserService2 is keyed by a string _ID and offers each related set both as a set type and as
	/// an entity sequence.
	/// </summary>
	[ServiceContract]
	public interface IUserService2
	{
		[OperationContract]
		UserSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UserUpdateResult> AddOrUpdateEntities(CallContext cntx, UserSet set, User[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UserSet set, User[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UserSet set, User[] entities);

		[OperationContract]
		UserPageBlock NextPageBlock(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast);

		[OperationContract]
		IEnumerable<User> GetPageItems(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast);

		[OperationContract]
		long QueryEntityCount(CallContext cntx, UserSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<User> QueryDatabase(CallContext cntx, UserSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<User> QueryDatabaseLimited(CallContext cntx, UserSet set, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		CommunicationSet MaterializeCommunications(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<Communication> MaterializeAllCommunications(CallContext cntx, User entity);

		[OperationContract]
		UserAppMemberSet MaterializeUserAppMembers(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UserAppMember> MaterializeAllUserAppMembers(CallContext cntx, User entity);

		[OperationContract]
		UserDetailSet MaterializeUserDetails(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UserDetail> MaterializeAllUserDetails(CallContext cntx, User entity);

		[OperationContract]
		UserProfileSet MaterializeUserProfiles(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UserProfile> MaterializeAllUserProfiles(CallContext cntx, User entity);

		/// <summary>
		/// The relations to UsersInRole and UsersRoleHistory each come twice, by _UserIDs and by
		/// _AdminIDs or _OperatorIDs, with a set form and an All form for each, again because names
		/// in a contract must be unique.
		/// </summary>
		[OperationContract]
		UsersInRoleSet MaterializeUsersInRole_UserIDs(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UsersInRole> MaterializeAllUsersInRole_UserIDs(CallContext cntx, User entity);

		[OperationContract]
		UsersInRoleSet MaterializeUsersInRole_AdminIDs(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UsersInRole> MaterializeAllUsersInRole_AdminIDs(CallContext cntx, User entity);

		[OperationContract]
		UsersRoleHistorySet MaterializeUsersRoleHistory_UserIDs(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UsersRoleHistory> MaterializeAllUsersRoleHistory_UserIDs(CallContext cntx, User entity);

		[OperationContract]
		UsersRoleHistorySet MaterializeUsersRoleHistory_OperatorIDs(CallContext cntx, User entity);

		[OperationContract]
		IEnumerable<UsersRoleHistory> MaterializeAllUsersRoleHistory_OperatorIDs(CallContext cntx, User entity);

		[OperationContract]
		User LoadEntityByKey(CallContext cntx, string _ID);

		[OperationContract]
		User LoadEntityGraphRecurs(CallContext cntx, string _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		/// <summary>
		/// LoadEntityByNature takes _Username, not the key _ID, and returns a List.
		/// </summary>
		[OperationContract]
		List<User> LoadEntityByNature(CallContext cntx, string _Username);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// Holds only the three operations that Application_ServiceProxy implements; adding one here
	/// requires a matching method in that proxy, or the proxy no longer compiles.
	/// </summary>
	[ServiceContract]
	public interface IApplication_Service2
	{
		[OperationContract]
		ChangeOpResults<Application_UpdateResult> AddOrUpdateEntities(CallContext cntx, Application_Set set, Application_[] entities);

		/// <summary>
		/// Declared on the application contract yet returning Role entities; the proxy sends a
		/// ShallowCopy of the application as entity.
		/// </summary>
		[OperationContract]
		IEnumerable<Role> MaterializeAllRoles(CallContext cntx, Application_ entity);

		[OperationContract]
		List<Application_> LoadEntityByNature(CallContext cntx, string _Name);
	}

	/// <summary>
	/// IRoleService2 matches RoleServiceProxy member for member, so a changed signature here must
	/// be changed in the proxy and in the service together.
	/// </summary>
	[ServiceContract]
	public interface IRoleService2
	{
		[OperationContract]
		ChangeOpResults<RoleUpdateResult> AddOrUpdateEntities(CallContext cntx, RoleSet set, Role[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, RoleSet set, Role[] entities);

		[OperationContract]
		IEnumerable<Role> QueryDatabase(CallContext cntx, RoleSet set, QueryExpresion qexpr);

		[OperationContract]
		Role MaterializeUpperRef(CallContext cntx, Role entity);

		/// <summary>
		/// Both hierarchy loads return EntityAbs&lt;Role&gt;; LoadEntityHierarchyRecurs takes the
		/// level bounds as two ints, while LoadEntityFullHierarchyRecurs takes only the entity.
		/// </summary>
		[OperationContract]
		EntityAbs<Role> LoadEntityHierarchyRecurs(CallContext cntx, Role entity, int uplev, int lowlev);

		[OperationContract]
		EntityAbs<Role> LoadEntityFullHierarchyRecurs(CallContext cntx, Role entity);
	}

	/// <summary>
	/// Keyed by two strings, _ApplicationID then _UserID, in both LoadEntityByKey and
	/// LoadEntityComment; swapping the two still compiles because both are strings.
	/// </summary>
	[ServiceContract]
	public interface IUserAppMemberService2
	{
		[OperationContract]
		ChangeOpResults<UserAppMemberUpdateResult> AddOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);

		[OperationContract]
		long QueryEntityCount(CallContext cntx, UserAppMemberSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserAppMember> ConstraintQuery(CallContext cntx, UserAppMemberSet set, UserAppMemberSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		UserAppMember LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID);

		/// <summary>
		/// LoadEntityComment returns one string for the key pair instead of the whole entity.
		/// </summary>
		[OperationContract]
		string LoadEntityComment(CallContext cntx, string _ApplicationID, string _UserID);
	}

	/// <summary>
	/// Exposes sign-in only; the formatting helpers on its proxy are not operations and never reach
	/// the service.
	/// </summary>
	[ServiceContract]
	public interface IAspNetMemberService2
	{
		/// <summary>
		/// Both CallContext values are serialized by value, so a change the service makes to the
		/// context reaches the client only through the returned object.
		/// </summary>
		[OperationContract]
		CallContext SignInService(CallContext cntx, CallerCredentials credentials);
	}

	/// <summary>
	/// IUserDetailService2 is keyed by two strings, _ApplicationID then _UserID, used in that order
	/// by every key-based operation below.
	/// </summary>
	[ServiceContract]
	public interface IUserDetailService2
	{
		[OperationContract]
		UserDetailSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UserDetailUpdateResult> AddOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities);

		[OperationContract]
		UserDetailPageBlock NextPageBlock(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, UserDetail prevlast);

		[OperationContract]
		IEnumerable<UserDetail> GetPageItems(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, UserDetail prevlast);

		[OperationContract]
		Int64 QueryEntityCount(CallContext cntx, UserDetailSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserDetail> QueryDatabase(CallContext cntx, UserDetailSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserDetail> QueryDatabaseLimited(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		Int64 ConstraintQueryEntityCount(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UserDetailSet set, UserDetailSetConstraints[] cnstSets, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserDetail> ConstraintQuery(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserDetail> ConstraintQueryLimited(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr, int maxRecords);

		/// <summary>
		/// Types spelled with the full GarreLix.RDB.Data.MembershipPlus namespace are the same
		/// types as the short names, since the contracts live in that namespace.
		/// </summary>
		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.Application_ MaterializeApplication_Ref(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserDetail entity);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.User MaterializeUserRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserDetail entity);

		[OperationContract]
		UserDetailSetConstraintsColl QuerySetConstraints(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, int max, string nextId);

		[OperationContract]
		UserDetail LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID);

		[OperationContract]
		UserDetail LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		[OperationContract]
		List<UserDetail> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID);

		/// <summary>
		/// Description and photo each have their own load and update operations taking the key
		/// pair; the void updates are still request-reply.
		/// </summary>
		[OperationContract]
		string LoadEntityDescription(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID);

		[OperationContract]
		void UpdateEntityDescription(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, string data);

		[OperationContract]
		byte[] LoadEntityPhoto(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID);

		/// <summary>
		/// _PhotoLastModified is Nullable&lt;DateTime&gt;, so null may be sent; the photo bytes
		/// travel inside the message, so the binding's maximum received message size, 65,536 bytes
		/// by WCF default, caps the photo unless it is configured higher.
		/// </summary>
		[OperationContract]
		void UpdateEntityPhoto(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, Nullable<System.DateTime> _PhotoLastModified, System.String _PhotoMime, byte[] data);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// IUserProfileService2 is keyed by one Int64 _ID, while its LoadEntityByNature takes three
	/// strings: _PropName, _ApplicationID and _UserID.
	/// </summary>
	[ServiceContract]
	public interface IUserProfileService2
	{
		[OperationContract]
		UserProfileSet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UserProfileUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);

		[OperationContract]
		UserProfilePageBlock NextPageBlock(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast);

		[OperationContract]
		IEnumerable<UserProfile> GetPageItems(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast);

		[OperationContract]
		Int64 QueryEntityCount(CallContext cntx, UserProfileSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfile> QueryDatabase(CallContext cntx, UserProfileSet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfile> QueryDatabaseLimited(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		Int64 ConstraintQueryEntityCount(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UserProfileSet set, UserProfileSetConstraints[] cnstSets, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfile> ConstraintQuery(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UserProfile> ConstraintQueryLimited(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.Application_ MaterializeApplication_Ref(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.UserProfileType MaterializeUserProfileTypeRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.User MaterializeUserRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserProfile entity);

		[OperationContract]
		UserProfileSetConstraintsColl QuerySetConstraints(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, int max, string nextId);

		[OperationContract]
		UserProfile LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID);

		[OperationContract]
		UserProfile LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		[OperationContract]
		List<UserProfile> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _PropName, System.String _ApplicationID, System.String _UserID);

		/// <summary>
		/// The binary and string values are loaded and updated by _ID through operations of their
		/// own, apart from AddOrUpdateEntities.
		/// </summary>
		[OperationContract]
		byte[] LoadEntityBinaryValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID);

		[OperationContract]
		void UpdateEntityBinaryValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, byte[] data);

		[OperationContract]
		string LoadEntityStringValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID);

		[OperationContract]
		void UpdateEntityStringValue(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int64 _ID, string data);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

	/// <summary>
	/// IUsersRoleHistoryService2 uses an Int32 _ID as key, while its LoadEntityByNature takes
	/// _RoleID and _UserID instead.
	/// </summary>
	[ServiceContract]
	public interface IUsersRoleHistoryService2
	{
		[OperationContract]
		UsersRoleHistorySet GetSetInfo(CallContext cntx, string filter);

		[OperationContract]
		ChangeOpResults<UsersRoleHistoryUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities);

		[OperationContract]
		void EnqueueNewOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities);

		[OperationContract]
		OperationResults DeleteEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities);

		[OperationContract]
		UsersRoleHistoryPageBlock NextPageBlock(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, UsersRoleHistory prevlast);

		[OperationContract]
		IEnumerable<UsersRoleHistory> GetPageItems(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, UsersRoleHistory prevlast);

		[OperationContract]
		Int64 QueryEntityCount(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersRoleHistory> QueryDatabase(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersRoleHistory> QueryDatabaseLimited(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		Int64 ConstraintQueryEntityCount(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints[] cnstSets, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersRoleHistory> ConstraintQuery(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr);

		[OperationContract]
		IEnumerable<UsersRoleHistory> ConstraintQueryLimited(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistorySetConstraints constraints, QueryExpresion qexpr, int maxRecords);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.Role MaterializeRoleRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity);

		/// <summary>
		/// Like UsersInRole, a history row yields two Users through separately named operations,
		/// _UserID and _OperatorID.
		/// </summary>
		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.User MaterializeUser_UserID(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity);

		[OperationContract]
		GarreLix.RDB.Data.MembershipPlus.User MaterializeUser_OperatorID(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UsersRoleHistory entity);

		[OperationContract]
		UsersRoleHistorySetConstraintsColl QuerySetConstraints(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr, int max, string nextId);

		[OperationContract]
		UsersRoleHistory LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID);

		[OperationContract]
		UsersRoleHistory LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets);

		[OperationContract]
		List<UsersRoleHistory> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _RoleID, System.String _UserID);

		[OperationContract]
		TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters);

		[OperationContract]
		TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr);
	}

}
