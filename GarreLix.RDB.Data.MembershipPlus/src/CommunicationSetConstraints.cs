/*
 * Filters a set of communications by application, type and user keys. It carries an item count and
 * a cached key made from the three wrappers.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class CommunicationSetConstraints
	{
		[DataMember]
		public ForeignKeyData<string> ApplicationIDWrap
		{
			get;
			set;
		}
	
		[DataMember]
		public ForeignKeyData<int> TypeIDWrap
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
				// Computed on the first read and then kept, so later wrapper changes do not show.
				// Null wrappers add empty parts, so all three null gives "___" and only a type
				// gives "_<type key>__".
				if (_cacheKey == null)
					_cacheKey = ((ApplicationIDWrap == null ? "" : ApplicationIDWrap.CacheKey) + "_" +
					(TypeIDWrap == null ? "" : TypeIDWrap.CacheKey) + "_" +
					(UserIDWrap == null ? "" : UserIDWrap.CacheKey) + "_");
				return _cacheKey;
			} // CacheKey
		} // CacheKey

		public bool IsTheSameAs(CommunicationSetConstraints constraints)
		{
			// Each KeyValue pair is compared in turn; an absent wrapper matches only an absent one.
			return this.ApplicationIDWrap?.KeyValue == constraints.ApplicationIDWrap?.KeyValue &&
			this.TypeIDWrap?.KeyValue == constraints.TypeIDWrap?.KeyValue &&
			this.UserIDWrap?.KeyValue == constraints.UserIDWrap?.KeyValue;
		} // IsTheSameAs
	}
}
