/*
 * One page of the available communication filters, together with the overall total and a next-page
 * id.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class CommunicationSetConstraintsColl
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
		public CommunicationSetConstraints[] AvailableOnes
		{
			get;
			set;
		}
	}
}
