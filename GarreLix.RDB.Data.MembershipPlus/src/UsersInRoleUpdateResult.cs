/*
 * Reports the outcome of updating a role assignment: two status codes, the item as updated and any
 * conflicting item. EntityInfo gives the updated item's ToString dump, or "NULL" when there is
 * none.
 */
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UsersInRoleUpdateResult : IUpdateResult
	{
		private int _opStatus;
		[DataMember]
		public int OpStatus
		{
			get { return _opStatus; }
			set { _opStatus = value; }
		}
	
		private int _relatedOpStatus;
		[DataMember]
		public int RelatedOpStatus
		{
			get { return _relatedOpStatus; }
			set { _relatedOpStatus = value; }
		}
	
		[DataMember]
		public UsersInRole UpdatedItem
		{
			get;
			set;
		}
	
		[DataMember]
		public UsersInRole ConflictItem
		{
			get;
			set;
		}
		
		public string EntityInfo
		{
			get { return UpdatedItem == null ? "NULL" : UpdatedItem.ToString(); }
		}
	}
}
