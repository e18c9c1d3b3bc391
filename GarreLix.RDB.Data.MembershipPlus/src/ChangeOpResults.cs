/*
 * Generic result of a change operation on any reference-type entity. It holds the operation
 * messages, the entities that were changed and the entities found in conflict.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
  public class ChangeOpResults<Entity> where Entity : class
	{
		[DataMember]
		public OperationResults OpMsgs
		{
			get;
			set;
		}

		[DataMember]
		public Entity[] ChangedEntities
		{
			get;
			set;
		}
	
		[DataMember]
		public Entity[] ConflictEntities
		{
			get;
			set;
		}
	}
}
