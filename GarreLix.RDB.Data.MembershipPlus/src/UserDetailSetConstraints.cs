/*
 * Filters a set of user details by application and user keys. It carries an item count and a key
 * built from the two wrappers.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UserDetailSetConstraints
	{
		[DataMember]
		public ForeignKeyData<string> ApplicationIDWrap
		{
			get;
			set;
		}
	
		[DataMember]
		public ForeignKeyData<string> UserIDWrap
		{
			get;
			set;
		}
	
		[DataMember]
		public int ItemCount
		{
			get;
			set;
		}

		private string _cacheKey;
		public string CacheKey
		{
			get
			{
				// Built once and then kept, so later changes to the wrappers are not reflected. A
				// null wrapper adds an empty part, so both null gives "__".
				if (_cacheKey == null)
					_cacheKey = (ApplicationIDWrap == null ? "" : ApplicationIDWrap.CacheKey) + "_" +
					(UserIDWrap == null ? "" : UserIDWrap.CacheKey) + "_";
				return _cacheKey;
			} // CacheKey
		} // CacheKey

		public bool IsTheSameAs(UserDetailSetConstraints constraints)
		{
			// Every KeyValue is compared; an absent wrapper matches only an absent one.
			return this.ApplicationIDWrap?.KeyValue == constraints.ApplicationIDWrap?.KeyValue &&
			this.UserIDWrap?.KeyValue == constraints.UserIDWrap?.KeyValue;
		} // IsTheSameAs
	}
}
