/*
 * The types every entity, update result and service call shares: the entity and update-result
 * interfaces, the names of the entity sets, and the call context that travels with each call.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	public interface IDbEntity
	{
		string CacheKey { get; }
		bool IsPersisted { get; set; }
		bool IsEntityChanged { get; set; }
		bool IsDeleted { get; set; }
		int UpdateIndex { get; set; }
		string DistinctString { get; set; }
	}

	public interface IUpdateResult
	{
		int OpStatus { get; set; }
		int RelatedOpStatus { get; set; }
		string EntityInfo { get; }
	}

	[DataContract]
	public enum EntitySetType
	{
		[EnumMember] Unknown,
		[EnumMember] Application_,
		[EnumMember] Communication,
		[EnumMember] CommunicationType,
		[EnumMember] Role,
		[EnumMember] User,
		[EnumMember] UserAppMember,
		[EnumMember] UserDetail,
		[EnumMember] UserProfile,
		[EnumMember] UserProfileType,
		[EnumMember] UsersInRole,
		[EnumMember] UsersRoleHistory
	}

	/// <summary>
	/// Sent with every call. The service hands it out at sign-in; callers take a copy for each call
	/// and switch DirectDataAccess or OverrideExisting on that copy only.
	/// </summary>
	[DataContract]
	public class CallContext
	{
		[DataMember]
		public string SignInID { get; set; }

		[DataMember]
		public string CallerName { get; set; }

		[DataMember]
		public bool DirectDataAccess { get; set; }

		[DataMember]
		public bool OverrideExisting { get; set; }

		public CallContext CreateCopy()
		{
			return (CallContext)MemberwiseClone();
		}
	}
}
