/*
 * Holds one block of user pages for paging. The block carries its count, a last-block flag and its
 * pages, and each page keeps a zero-based index, its first and last user and a last-page flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UserPageBlock
	{
		private int _blockCount;

		[DataMember]
		public int BlockCount
		{
			get { return _blockCount; }
			set { _blockCount = value; }
		}
	
		[DataMember]
		public bool IsLastBlock
		{
			get;
			set;
		}
	
		[DataMember]
		public UserPage[] Pages
		{
			get;
			set;
		}

	}

	[DataContract]
	public class UserPage
	{
		private int _index;

		[DataMember]
		public int Index_
		{
			get { return _index; }
			set { _index = value; }
		}

		/// <summary>
		/// One-based label worked out from Index_, so index 0 shows "1". The empty setter drops
		/// incoming values.
		/// </summary>
		[DataMember]
		public string PageNumber
		{
			get { return (Index_ + 1).ToString(); }
			set { }
		}

		[DataMember]
		public User FirstItem
		{
			get;
			set;
		}

		[DataMember]
		public User LastItem
		{
			get;
			set;
		}

		[DataMember]
		public bool IsLastPage
		{
			get;
			set;
		}

		/// <summary>
		/// Not a data member, so only the boundary users travel with a page.
		/// </summary>
		public List<User> Items
		{
			get;
			set;
		}

		public UserPage(int idx)
		{
			this._index = idx;
		}

	}
}
