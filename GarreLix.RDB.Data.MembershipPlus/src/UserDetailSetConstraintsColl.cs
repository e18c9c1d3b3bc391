/*
 * One page of the available user-detail filters, together with the overall total and a next-page
 * id.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UserDetailSetConstraintsColl
	{
		[DataMember]
		public long AllCounts
		{
			get;
			set;
		}
		
		[DataMember]
		public string NextPageId
		{
			get;
			set;
		}
		
		[DataMember]
		public UserDetailSetConstraints[] AvailableOnes
		{
			get;
			set;
		}
	}
}
