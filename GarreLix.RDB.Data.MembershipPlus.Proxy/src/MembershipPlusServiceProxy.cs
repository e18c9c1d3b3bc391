/*
 * Three WCF client proxies, one per service contract, pass each call unchanged to the channel that
 * ClientBase builds from the "HTTP" endpoint configuration, from a named configuration, or from an
 * explicit binding and address. Each call sits in a try/catch that sends any exception to the
 * proxy's private HandleError. If the public DelHandleError delegate is set, HandleError calls it
 * and the wrapper then returns null, or 0 for counts. If no delegate is set, HandleError throws a
 * new Exception that holds the original as InnerException. Entities sent as paging anchors, or as
 * the source for loading related data, are first replaced by ShallowCopy(false) copies, so the
 * caller's own instance never reaches the channel.
 */
using GarreLix.RDB.Data.MembershipPlus;
using System.Collections.Generic;
using System;
using System.ServiceModel;

namespace GarreLix.RDB.Data.MembershipPlus
{ 
/// <summary>
/// Implements the same contract it calls, so it can be used anywhere an IUsersInRoleService2 is
/// expected. Its only state is the ClientBase channel and DelHandleError, and each method stands
/// alone, so calls can come in any order.
/// </summary>
public class UsersInRoleServiceProxy : ClientBase<IUsersInRoleService2>, IUsersInRoleService2 {
	/// <summary>
	/// Takes the endpoint configuration named "HTTP", so the application's configuration file must
	/// define an endpoint with that name for this contract.
	/// </summary>
	public UsersInRoleServiceProxy() : base("HTTP") {}
	public UsersInRoleServiceProxy(string svcConfig) : base(svcConfig) {}
	/// <summary>
	/// Takes the binding and address in code, so no configuration entry is read for the endpoint.
	/// </summary>
	public UsersInRoleServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	/// <summary>
	/// Holds the error handler for this instance only. When it is set, HandleError calls it and
	/// does not throw, and the wrapper returns its default: null, or 0 for counts. A null or 0
	/// result can then mean either a genuinely empty answer or a failure that was handled. If the
	/// delegate itself throws, that exception reaches the caller, because it runs inside the catch
	/// block.
	/// </summary>
	public System.Action<System.Exception> DelHandleError;

	public UsersInRoleSet GetSetInfo(CallContext cntx, string filter)
	{
		try {
			return Channel.GetSetInfo(cntx, filter );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns the service's ChangeOpResults as they come. A handled failure gives null, so callers
	/// that set DelHandleError must check for null before reading the results.
	/// </summary>
	public ChangeOpResults<UsersInRoleUpdateResult> AddOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns nothing, so when DelHandleError is set, a failure is visible only through the
	/// delegate call.
	/// </summary>
	public void EnqueueNewOrUpdateEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities)
	{
		try {
			 Channel.EnqueueNewOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); }
	}

	public OperationResults DeleteEntities(CallContext cntx, UsersInRoleSet set, UsersInRole[] entities)
	{
		try {
			return Channel.DeleteEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// prevlast is copied before sending and a null is passed through unchanged. Only the local
	/// parameter is reassigned, so the caller's variable still refers to its original object.
	/// </summary>
	public UsersInRolePageBlock NextPageBlock(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, UsersInRole prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.NextPageBlock(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Handles prevlast the same way as NextPageBlock, copying it when it is not null.
	/// </summary>
	public IEnumerable<UsersInRole> GetPageItems(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, UsersInRole prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.GetPageItems(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// A handled failure returns 0. For example, if the channel faults while DelHandleError is set,
	/// the caller gets 0, the same result as a query with no matches.
	/// </summary>
	public long QueryEntityCount(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryEntityCount(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return 0; }
	}

	public IEnumerable<UsersInRole> QueryDatabase(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryDatabase(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// maxRecords goes to the service unchanged, with no range check here.
	/// </summary>
	public IEnumerable<UsersInRole> QueryDatabaseLimited(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, int maxRecords)
	{
		try {
			return Channel.QueryDatabaseLimited(cntx, set, qexpr, maxRecords );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public long ConstraintQueryEntityCount(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr)
	{
		try {
			return Channel.ConstraintQueryEntityCount(cntx, set, constraints, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return 0; }
	}

	/// <summary>
	/// Takes an array of constraint sets, where ConstraintQuery takes a single set. The array is
	/// sent as it is and not copied.
	/// </summary>
	public ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints[] cnstSets, QueryExpresion qexpr)
	{
		try {
			return Channel.ConstraintsFindMatches(cntx, set, cnstSets, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersInRole> ConstraintQuery(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr)
	{
		try {
			return Channel.ConstraintQuery(cntx, set, constraints, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersInRole> ConstraintQueryLimited(CallContext cntx, UsersInRoleSet set, UsersInRoleSetConstraints constraints, QueryExpresion qexpr, int maxRecords)
	{
		try {
			return Channel.ConstraintQueryLimited(cntx, set, constraints, qexpr, maxRecords );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// entity is not checked for null here. A null entity makes the ShallowCopy call throw
	/// NullReferenceException inside the try, so it reaches HandleError like a service failure: it
	/// is wrapped or passed to DelHandleError.
	/// </summary>
	public Role MaterializeRoleRef(CallContext cntx, UsersInRole entity)
	{
		try {
			return Channel.MaterializeRoleRef(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Follows the same pattern as MaterializeRoleRef. A copy of entity is sent, and a null entity
	/// fails inside the try.
	/// </summary>
	public User MaterializeUser_UserID(CallContext cntx, UsersInRole entity)
	{
		try {
			return Channel.MaterializeUser_UserID(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Differs from MaterializeUser_UserID only in the channel operation it calls; both send a copy
	/// of entity.
	/// </summary>
	public User MaterializeUser_AdminID(CallContext cntx, UsersInRole entity)
	{
		try {
			return Channel.MaterializeUser_AdminID(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The proxy keeps no state between calls, so the caller must supply max and nextId on every
	/// call.
	/// </summary>
	public UsersInRoleSetConstraintsColl QuerySetConstraints(CallContext cntx, UsersInRoleSet set, QueryExpresion qexpr, int max, string nextId)
	{
		try {
			return Channel.QuerySetConstraints(cntx, set, qexpr, max, nextId );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The key is the pair _RoleID and _UserID, and both are sent as given.
	/// </summary>
	public UsersInRole LoadEntityByKey(CallContext cntx, int _RoleID, string _UserID)
	{
		try {
			return Channel.LoadEntityByKey(cntx, _RoleID, _UserID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// excludedSets and futherDrillSets are sent as given, with no copying or null checks.
	/// </summary>
	public UsersInRole LoadEntityGraphRecurs(CallContext cntx, int _RoleID, string _UserID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
	{
		try {
			return Channel.LoadEntityGraphRecurs(cntx, _RoleID, _UserID, excludedSets, futherDrillSets );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Takes the same two key values as LoadEntityByKey, but returns a List instead of a single
	/// entity.
	/// </summary>
	public List<UsersInRole> LoadEntityByNature(CallContext cntx, int _RoleID, string _UserID)
	{
		try {
			return Channel.LoadEntityByNature(cntx, _RoleID, _UserID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

  /// <summary>
  /// Sends only query tokens and no entity set; a handled failure returns null.
  /// </summary>
  public TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters)
  {
    try  {
      return Channel.GetNextSorterOps(cntx, sorters);
    } catch(Exception _ex) { HandleError(_ex); return null; } }

  public TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr)
  {
    try  {
      return Channel.GetNextFilterOps(cntx, qexpr, tkstr);
    } catch(Exception _ex) { HandleError(_ex); return null; } }
	/// <summary>
	/// Every wrapper in this class fails through this method. With no delegate set, the original
	/// exception, such as a FaultException or a timeout, is kept as the InnerException of a plain
	/// Exception. Callers that catch specific exception types must therefore look at
	/// InnerException. Only one branch runs, so the delegate is called or an exception is thrown,
	/// never both.
	/// </summary>
	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}

}
/// <summary>
/// Wraps IUserProfileTypeService2 in the same way as UsersInRoleServiceProxy. It has its own
/// DelHandleError, so a handler set on another proxy does not apply here.
/// </summary>
public class UserProfileTypeServiceProxy : ClientBase<IUserProfileTypeService2>, IUserProfileTypeService2 {
	public UserProfileTypeServiceProxy() : base("HTTP") {}
	public UserProfileTypeServiceProxy(string svcConfig) : base(svcConfig) {}
	public UserProfileTypeServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	/// <summary>
	/// Behaves as in the other proxies: when set, a failed call returns null or 0 instead of
	/// throwing.
	/// </summary>
	public System.Action<System.Exception> DelHandleError;

	public UserProfileTypeSet GetSetInfo(CallContext cntx, string filter)
	{
		try {
			return Channel.GetSetInfo(cntx, filter );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public ChangeOpResults<UserProfileTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns nothing, so a handled failure is visible only through DelHandleError.
	/// </summary>
	public void EnqueueNewOrUpdateEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities)
	{
		try {
			 Channel.EnqueueNewOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); }
	}

	public OperationResults DeleteEntities(CallContext cntx, UserProfileTypeSet set, UserProfileType[] entities)
	{
		try {
			return Channel.DeleteEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// A non-null prevlast is replaced by its ShallowCopy(false) copy before sending, and null
	/// passes through unchanged.
	/// </summary>
	public UserProfileTypePageBlock NextPageBlock(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, UserProfileType prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.NextPageBlock(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Copies prevlast in the same way as NextPageBlock.
	/// </summary>
	public IEnumerable<UserProfileType> GetPageItems(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, UserProfileType prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.GetPageItems(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns 0 on a handled failure, which cannot be told apart from an empty match.
	/// </summary>
	public long QueryEntityCount(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryEntityCount(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return 0; }
	}

	public IEnumerable<UserProfileType> QueryDatabase(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryDatabase(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UserProfileType> QueryDatabaseLimited(CallContext cntx, UserProfileTypeSet set, QueryExpresion qexpr, int maxRecords)
	{
		try {
			return Channel.QueryDatabaseLimited(cntx, set, qexpr, maxRecords );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns a UserProfileSet, while MaterializeAllUserProfiles below returns an IEnumerable.
	/// Both send a copy of entity and fail inside the try when entity is null.
	/// </summary>
	public UserProfileSet MaterializeUserProfiles(CallContext cntx, UserProfileType entity)
	{
		try {
			return Channel.MaterializeUserProfiles(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UserProfile> MaterializeAllUserProfiles(CallContext cntx, UserProfileType entity)
	{
		try {
			return Channel.MaterializeAllUserProfiles(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The key here is a single int, _ID.
	/// </summary>
	public UserProfileType LoadEntityByKey(CallContext cntx, int _ID)
	{
		try {
			return Channel.LoadEntityByKey(cntx, _ID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The two arrays are sent unchanged and not checked.
	/// </summary>
	public UserProfileType LoadEntityGraphRecurs(CallContext cntx, int _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
	{
		try {
			return Channel.LoadEntityGraphRecurs(cntx, _ID, excludedSets, futherDrillSets );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Looks up by three strings instead of by key and returns a List, so more than one match can
	/// come back.
	/// </summary>
	public List<UserProfileType> LoadEntityByNature(CallContext cntx, string _ClrType, string _SerializationProvider, string _SerializeType)
	{
		try {
			return Channel.LoadEntityByNature(cntx, _ClrType, _SerializationProvider, _SerializeType );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

  public TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters)
  {
    try  {
      return Channel.GetNextSorterOps(cntx, sorters);
    } catch(Exception _ex) { HandleError(_ex); return null; } }

  public TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr)
  {
    try  {
      return Channel.GetNextFilterOps(cntx, qexpr, tkstr);
    } catch(Exception _ex) { HandleError(_ex); return null; } }
	/// <summary>
	/// Has the same logic as the other HandleError methods. The thrown message is always "server
	/// exception", so only the InnerException and stack trace show which proxy failed.
	/// </summary>
	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}

}
/// <summary>
/// Wraps IUserService2 with the same try/catch pattern and has the largest set of methods for
/// loading related data.
/// </summary>
public class UserServiceProxy : ClientBase<IUserService2>, IUserService2 {
	public UserServiceProxy() : base("HTTP") {}
	public UserServiceProxy(string svcConfig) : base(svcConfig) {}
	public UserServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	/// <summary>
	/// Is a separate handler from the other proxies' handlers and is null until the caller assigns
	/// one.
	/// </summary>
	public System.Action<System.Exception> DelHandleError;

	public UserSet GetSetInfo(CallContext cntx, string filter)
	{
		try {
			return Channel.GetSetInfo(cntx, filter );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public ChangeOpResults<UserUpdateResult> AddOrUpdateEntities(CallContext cntx, UserSet set, User[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns nothing, so a failure handled by the delegate leaves no result to check.
	/// </summary>
	public void EnqueueNewOrUpdateEntities(CallContext cntx, UserSet set, User[] entities)
	{
		try {
			 Channel.EnqueueNewOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); }
	}

	public OperationResults DeleteEntities(CallContext cntx, UserSet set, User[] entities)
	{
		try {
			return Channel.DeleteEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Copies prevlast before sending when it is not null, so the caller's User is not the object
	/// passed to the channel.
	/// </summary>
	public UserPageBlock NextPageBlock(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.NextPageBlock(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Uses the same prevlast copy rule as NextPageBlock.
	/// </summary>
	public IEnumerable<User> GetPageItems(CallContext cntx, UserSet set, QueryExpresion qexpr, User prevlast)
	{
		try {
			if(prevlast != null) { prevlast = prevlast.ShallowCopy(false); }; 
			return Channel.GetPageItems(cntx, set, qexpr, prevlast );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Returns 0 on a handled failure, the same result as a real count of zero.
	/// </summary>
	public long QueryEntityCount(CallContext cntx, UserSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryEntityCount(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return 0; }
	}

	public IEnumerable<User> QueryDatabase(CallContext cntx, UserSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryDatabase(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<User> QueryDatabaseLimited(CallContext cntx, UserSet set, QueryExpresion qexpr, int maxRecords)
	{
		try {
			return Channel.QueryDatabaseLimited(cntx, set, qexpr, maxRecords );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Related data comes in pairs: the Materialize form returns a set type and the MaterializeAll
	/// form returns an IEnumerable. Every one of them sends entity.ShallowCopy(false) with no null
	/// check before the call.
	/// </summary>
	public CommunicationSet MaterializeCommunications(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeCommunications(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<Communication> MaterializeAllCommunications(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllCommunications(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UserAppMemberSet MaterializeUserAppMembers(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUserAppMembers(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UserAppMember> MaterializeAllUserAppMembers(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUserAppMembers(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UserDetailSet MaterializeUserDetails(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUserDetails(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UserDetail> MaterializeAllUserDetails(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUserDetails(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UserProfileSet MaterializeUserProfiles(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUserProfiles(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UserProfile> MaterializeAllUserProfiles(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUserProfiles(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The _UserIDs and _AdminIDs variants send the same copied entity and differ only in the
	/// channel operation they call.
	/// </summary>
	public UsersInRoleSet MaterializeUsersInRole_UserIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUsersInRole_UserIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersInRole> MaterializeAllUsersInRole_UserIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUsersInRole_UserIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UsersInRoleSet MaterializeUsersInRole_AdminIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUsersInRole_AdminIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersInRole> MaterializeAllUsersInRole_AdminIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUsersInRole_AdminIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The role-history pairs follow the same pattern: the _UserIDs and _OperatorIDs variants call
	/// separate operations on a copy of entity.
	/// </summary>
	public UsersRoleHistorySet MaterializeUsersRoleHistory_UserIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUsersRoleHistory_UserIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersRoleHistory> MaterializeAllUsersRoleHistory_UserIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUsersRoleHistory_UserIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UsersRoleHistorySet MaterializeUsersRoleHistory_OperatorIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeUsersRoleHistory_OperatorIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<UsersRoleHistory> MaterializeAllUsersRoleHistory_OperatorIDs(CallContext cntx, User entity)
	{
		try {
			return Channel.MaterializeAllUsersRoleHistory_OperatorIDs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The key is a string _ID here, where the other two proxies use int keys.
	/// </summary>
	public User LoadEntityByKey(CallContext cntx, string _ID)
	{
		try {
			return Channel.LoadEntityByKey(cntx, _ID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// excludedSets and futherDrillSets are sent unchanged.
	/// </summary>
	public User LoadEntityGraphRecurs(CallContext cntx, string _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
	{
		try {
			return Channel.LoadEntityGraphRecurs(cntx, _ID, excludedSets, futherDrillSets );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Looks up by _Username and returns a List, which is null after a handled failure.
	/// </summary>
	public List<User> LoadEntityByNature(CallContext cntx, string _Username)
	{
		try {
			return Channel.LoadEntityByNature(cntx, _Username );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

  public TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters)
  {
    try  {
      return Channel.GetNextSorterOps(cntx, sorters);
    } catch(Exception _ex) { HandleError(_ex); return null; } }

  /// <summary>
  /// Passes qexpr and tkstr through unchanged.
  /// </summary>
  public TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr)
  {
    try  {
      return Channel.GetNextFilterOps(cntx, qexpr, tkstr);
    } catch(Exception _ex) { HandleError(_ex); return null; } }
	/// <summary>
	/// Either calls DelHandleError or throws the wrapping Exception. After the delegate returns,
	/// the caller gets the wrapper's default value.
	/// </summary>
	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}

}
    
} // namespace
