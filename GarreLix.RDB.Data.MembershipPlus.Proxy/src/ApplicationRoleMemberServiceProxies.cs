/*
 * The proxies the providers create for applications, roles, members and sign-in, written in the
 * same form as the other proxies: each call goes to the channel of the "HTTP" endpoint, and an
 * exception goes to DelHandleError when it is set, or is thrown wrapped.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Ext;

namespace GarreLix.RDB.Data.MembershipPlus
{
/// <summary>
/// Implements the same interface it wraps, so callers can hold it as IApplication_Service2 and swap
/// in another implementation; as a ClientBase it owns a channel that the class itself never closes,
/// so its owner must close or abort it.
/// </summary>
public class Application_ServiceProxy : ClientBase<IApplication_Service2>, IApplication_Service2 {
	/// <summary>
	/// Reads binding and address from the client endpoint named "HTTP" in the application
	/// configuration; construction fails when no such endpoint is configured.
	/// </summary>
	public Application_ServiceProxy() : base("HTTP") {}
	public Application_ServiceProxy(string svcConfig) : base(svcConfig) {}
	public Application_ServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	/// <summary>
	/// When null, a failed call throws, so callers never see the null return; when set, the handler
	/// gets the exception and the call returns null (0 for counts, nothing for void), so callers
	/// must then check the result.
	/// </summary>
	public System.Action<System.Exception> DelHandleError;

	public ChangeOpResults<Application_UpdateResult> AddOrUpdateEntities(CallContext cntx, Application_Set set, Application_[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<Role> MaterializeAllRoles(CallContext cntx, Application_ entity)
	{
		try {
			// A copy from ShallowCopy(false) is sent rather than entity, so only ID, Name and
			// DisplayName go out, marked persisted and unchanged; a null entity throws inside the
			// try and so reaches HandleError like a service fault.
			return Channel.MaterializeAllRoles(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public List<Application_> LoadEntityByNature(CallContext cntx, string _Name)
	{
		try {
			return Channel.LoadEntityByNature(cntx, _Name );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	private void HandleError(Exception ex)
	{
		// The handler gets the exception unwrapped; without a handler the new Exception carries
		// the message "server exception" and the original as its InnerException.
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}
}

public class RoleServiceProxy : ClientBase<IRoleService2>, IRoleService2 {
	public RoleServiceProxy() : base("HTTP") {}
	public RoleServiceProxy(string svcConfig) : base(svcConfig) {}
	public RoleServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	public System.Action<System.Exception> DelHandleError;

	public ChangeOpResults<RoleUpdateResult> AddOrUpdateEntities(CallContext cntx, RoleSet set, Role[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public OperationResults DeleteEntities(CallContext cntx, RoleSet set, Role[] entities)
	{
		try {
			return Channel.DeleteEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public IEnumerable<Role> QueryDatabase(CallContext cntx, RoleSet set, QueryExpresion qexpr)
	{
		try {
			return Channel.QueryDatabase(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public Role MaterializeUpperRef(CallContext cntx, Role entity)
	{
		try {
			// As in MaterializeAllRoles, entity.ShallowCopy(false) is serialized instead of the
			// caller's object, and a null entity fails inside the try and is handled as a call
			// error.
			return Channel.MaterializeUpperRef(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// The hierarchy below entity, from level uplev down to lowlev levels (-1: all of them).
	/// </summary>
	public EntityAbs<Role> LoadEntityHierarchyRecurs(CallContext cntx, Role entity, int uplev, int lowlev)
	{
		try {
			// uplev and lowlev go to the service unchanged; no range check is made on this side.
			return Channel.LoadEntityHierarchyRecurs(cntx, entity.ShallowCopy(false), uplev, lowlev );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public EntityAbs<Role> LoadEntityFullHierarchyRecurs(CallContext cntx, Role entity)
	{
		try {
			return Channel.LoadEntityFullHierarchyRecurs(cntx, entity.ShallowCopy(false) );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}
}

public class UserAppMemberServiceProxy : ClientBase<IUserAppMemberService2>, IUserAppMemberService2 {
	public UserAppMemberServiceProxy() : base("HTTP") {}
	public UserAppMemberServiceProxy(string svcConfig) : base(svcConfig) {}
	public UserAppMemberServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	public System.Action<System.Exception> DelHandleError;

	public ChangeOpResults<UserAppMemberUpdateResult> AddOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities)
	{
		try {
			return Channel.AddOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public void EnqueueNewOrUpdateEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities)
	{
		try {
			 // With a handler set, a failure returns normally just like a success, because this
			 // method has no result in which to signal it.
			 Channel.EnqueueNewOrUpdateEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); }
	}

	public OperationResults DeleteEntities(CallContext cntx, UserAppMemberSet set, UserAppMember[] entities)
	{
		try {
			return Channel.DeleteEntities(cntx, set, entities );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public long QueryEntityCount(CallContext cntx, UserAppMemberSet set, QueryExpresion qexpr)
	{
		try {
			// A handled failure returns 0, which a caller cannot tell apart from a query that
			// matched nothing.
			return Channel.QueryEntityCount(cntx, set, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return 0; }
	}

	public IEnumerable<UserAppMember> ConstraintQuery(CallContext cntx, UserAppMemberSet set, UserAppMemberSetConstraints constraints, QueryExpresion qexpr)
	{
		try {
			return Channel.ConstraintQuery(cntx, set, constraints, qexpr );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public UserAppMember LoadEntityByKey(CallContext cntx, string _ApplicationID, string _UserID)
	{
		try {
			return Channel.LoadEntityByKey(cntx, _ApplicationID, _UserID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	public string LoadEntityComment(CallContext cntx, string _ApplicationID, string _UserID)
	{
		try {
			return Channel.LoadEntityComment(cntx, _ApplicationID, _UserID );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}
}

/// <summary>
/// Only SignInService goes over the channel; the two Format methods run locally and build literal
/// values for query text.
/// </summary>
public class AspNetMemberServiceProxy : ClientBase<IAspNetMemberService2>, IAspNetMemberService2 {
	public AspNetMemberServiceProxy() : base("HTTP") {}
	public AspNetMemberServiceProxy(string svcConfig) : base(svcConfig) {}
	public AspNetMemberServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {}
	public System.Action<System.Exception> DelHandleError;

	/// <summary>
	/// Signs the caller in and returns the CallContext to copy and send with each later call.
	/// </summary>
	public CallContext SignInService(CallContext cntx, CallerCredentials credentials)
	{
		try {
			// On a handled failure the caller gets null instead of a context, so a caller that
			// goes on has no context to send with later calls.
			return Channel.SignInService(cntx, credentials );
		} catch(Exception _ex) { HandleError(_ex); return null; }
	}

	/// <summary>
	/// Writes a date as a query token value, quoted in the round-trip format, as the service parses
	/// it back; kind "Utc" takes the date as UTC.
	/// </summary>
	public string FormatRepoDateTime(DateTime dt, string kind)
	{
		// SpecifyKind only relabels dt without shifting its clock value, and any kind dt already
		// had is ignored; ToUniversalTime then leaves a Utc value as is and converts a Local one
		// by the machine's time zone. Any kind string other than "Utc", null included, counts as
		// Local: at UTC+2 a Local 14:00 becomes 12:00 and is written with a trailing Z.
		var d = DateTime.SpecifyKind(dt, kind == "Utc" ? DateTimeKind.Utc : DateTimeKind.Local);
		// The invariant culture keeps digits and separators the same on every machine, and the "o"
		// pattern writes seven fractional digits, so no tick precision is lost.
		return "\"" + d.ToUniversalTime().ToString("o", System.Globalization.CultureInfo.InvariantCulture) + "\"";
	}

	/// <summary>
	/// Writes a string as a query token value, quoted, with each backslash and quote in it escaped by
	/// a backslash, so the service reads it as one value.
	/// </summary>
	public string FormatRepoString(string value)
	{
		// Backslashes are doubled before quotes are escaped: a"b\c becomes "a\"b\\c", while the
		// reverse order would double the backslash just placed before the quote. A null value is
		// written as two quote marks.
		return "\"" + (value ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
	}

	private void HandleError(Exception ex)
	{
		if(DelHandleError != null) {DelHandleError(ex);}
		else 
			{throw new Exception("server exception", ex);}
	}
}
}
