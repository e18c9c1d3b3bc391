/*
 * A serializable user name and password pair for identifying a service caller.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class CallerCredentials
	{
		[DataMember]
		public string UserName_
		{
			get;
			set;
		}
	
		[DataMember]
		public string Password_
		{
			get;
			set;
		}

	}
}
