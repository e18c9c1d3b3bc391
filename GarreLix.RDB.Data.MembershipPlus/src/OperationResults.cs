/*
 * Carries the message strings that an operation reports back to its caller.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class OperationResults
	{
		[DataMember]
		public List<string> OpMsgs
		{
			get;
			set;
		}
	}
}
