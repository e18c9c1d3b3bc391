/*
 * Stand-in for the membership data service: its side of the service contracts, under the names and
 * namespace of the client's, declaring just the operations this replacement serves.
 */
using System.Collections.Generic;
using System.Ext;
using System.ServiceModel;
using GarreLix.RDB.Data.MembershipPlus;

namespace MembershipDataServiceStub
{
	[ServiceContract]
	public interface IAspNetMemberService2
	{
		[OperationContract] CallContext SignInService(CallContext cntx, CallerCredentials credentials);
	}

	[ServiceContract]
	public interface IApplication_Service2
	{
		[OperationContract] ChangeOpResults<Application_UpdateResult> AddOrUpdateEntities(CallContext cntx, Application_Set set, Application_[] entities);
		[OperationContract] IEnumerable<Role> MaterializeAllRoles(CallContext cntx, Application_ entity);
		[OperationContract] List<Application_> LoadEntityByNature(CallContext cntx, string _Name);
	}

	[ServiceContract]
	public interface IRoleService2
	{
		[OperationContract] ChangeOpResults<RoleUpdateResult> AddOrUpdateEntities(CallContext cntx, RoleSet set, Role[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, RoleSet set, Role[] entities);
		[OperationContract] IEnumerable<Role> QueryDatabase(CallContext cntx, RoleSet set, QueryExpresion qexpr);
		[OperationContract] Role MaterializeUpperRef(CallContext cntx, Role entity);
		[OperationContract] EntityAbs<Role> LoadEntityHierarchyRecurs(CallContext cntx, Role entity, int uplev, int lowlev);
		[OperationContract] EntityAbs<Role> LoadEntityFullHierarchyRecurs(CallContext cntx, Role entity);
	}

	[ServiceContract]
	public interface IUserService2
	{
		[OperationContract] ChangeOpResults<UserUpdateResult> AddOrUpdateEntities(CallContext cntx, UserSet set, User[] entities);
		[OperationContract] void EnqueueNewOrUpdateEntities(CallContext cntx, UserSet set, User[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UserSet set, User[] entities);
		[OperationContract] UserPageBlock NextPageBlock(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast);
		[OperationContract] IEnumerable<User> GetPageItems(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast);
		[OperationContract] long QueryEntityCount(CallContext cntx, UserSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<User> QueryDatabase(CallContext cntx, UserSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserAppMember> MaterializeAllUserAppMembers(CallContext cntx, User entity);
		[OperationContract] User LoadEntityByKey(CallContext cntx, string _ID);
		[OperationContract] List<User> LoadEntityByNature(CallContext cntx, string _Username);
	}

	[ServiceContract]
	public interface IUserAppMemberService2
	{
		[OperationContract] ChangeOpResults<UserAppMemberUpdateResult> AddOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);
		[OperationContract] void EnqueueNewOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities);
		[OperationContract] long QueryEntityCount(CallContext cntx, UserAppMemberSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserAppMember> ConstraintQuery(CallContext cntx, UserAppMemberSet set, UserAppMemberSetConstraints constraints, QueryExpresion qexpr);
		[OperationContract] UserAppMember LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID);
		[OperationContract] string LoadEntityComment(CallContext cntx, string _ApplicationID, string _UserID);
	}

	[ServiceContract]
	public interface IUsersInRoleService2
	{
		[OperationContract] ChangeOpResults<UsersInRoleUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities);
		[OperationContract] IEnumerable<UsersInRole> ConstraintQuery(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr);
		[OperationContract] UsersInRole LoadEntityByKey(CallContext cntx, int _RoleID, string _UserID);
	}

	[ServiceContract]
	public interface IUserProfileService2
	{
		[OperationContract] ChangeOpResults<UserProfileUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);
		[OperationContract] void EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UserProfileSet set, UserProfile[] entities);
		[OperationContract] UserProfilePageBlock NextPageBlock(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast);
		[OperationContract] IEnumerable<UserProfile> GetPageItems(CallContext cntx, UserProfileSet set, QueryExpresion qexpr, UserProfile prevlast);
		[OperationContract] long QueryEntityCount(CallContext cntx, UserProfileSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserProfile> QueryDatabase(CallContext cntx, UserProfileSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserProfile> ConstraintQuery(CallContext cntx, UserProfileSet set, UserProfileSetConstraints constraints, QueryExpresion qexpr);
		[OperationContract] byte[] LoadEntityBinaryValue(CallContext cntx, long _ID);
		[OperationContract] string LoadEntityStringValue(CallContext cntx, long _ID);
	}

	[ServiceContract]
	public interface IUserProfileTypeService2
	{
		[OperationContract] ChangeOpResults<UserProfileTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities);
		[OperationContract] long QueryEntityCount(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserProfileType> QueryDatabase(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr);
		[OperationContract] UserProfileType LoadEntityByKey(CallContext cntx, int _ID);
		[OperationContract] List<UserProfileType> LoadEntityByNature(CallContext cntx, string _ClrType, string _SerializationProvider, string _SerializeType);
	}

	[ServiceContract]
	public interface ICommunicationTypeService2
	{
		[OperationContract] ChangeOpResults<CommunicationTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities);
		[OperationContract] long QueryEntityCount(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<CommunicationType> QueryDatabase(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr);
		[OperationContract] CommunicationType LoadEntityByKey(CallContext cntx, int _ID);
	}

	[ServiceContract]
	public interface IUserDetailService2
	{
		[OperationContract] ChangeOpResults<UserDetailUpdateResult> AddOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities);
		[OperationContract] long QueryEntityCount(CallContext cntx, UserDetailSet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UserDetail> QueryDatabase(CallContext cntx, UserDetailSet set, QueryExpresion qexpr);
		[OperationContract] UserDetail LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID);
	}

	[ServiceContract]
	public interface IUsersRoleHistoryService2
	{
		[OperationContract] ChangeOpResults<UsersRoleHistoryUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities);
		[OperationContract] OperationResults DeleteEntities(CallContext cntx, UsersRoleHistorySet set, UsersRoleHistory[] entities);
		[OperationContract] long QueryEntityCount(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr);
		[OperationContract] IEnumerable<UsersRoleHistory> QueryDatabase(CallContext cntx, UsersRoleHistorySet set, QueryExpresion qexpr);
		[OperationContract] UsersRoleHistory LoadEntityByKey(CallContext cntx, int _ID);
	}
}
