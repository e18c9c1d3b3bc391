/*
 * Holds one block of message pages, with the block count and a last-block flag. Each page records
 * its zero-based position, the first and last message it spans and whether it is the final page.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class CommunicationPageBlock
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
		public CommunicationPage[] Pages
		{
			get;
			set;
		}

	}

	[DataContract]
	public class CommunicationPage
	{
		private int _index;

		[DataMember]
		public int Index_
		{
			get { return _index; }
			set { _index = value; }
		}

		/// <summary>
		/// The page number is always Index_ plus one as text, so index 4 gives "5". Assigned or
		/// deserialized values are discarded.
		/// </summary>
		[DataMember]
		public string PageNumber
		{
			get { return (Index_ + 1).ToString(); }
			set { }
		}

		[DataMember]
		public Communication FirstItem
		{
			get;
			set;
		}

		[DataMember]
		public Communication LastItem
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
		/// Left out of the contract, so the full message list stays on the side that built the
		/// page.
		/// </summary>
		public List<Communication> Items
		{
			get;
			set;
		}

		public CommunicationPage(int idx)
		{
			this._index = idx;
		}

	}
}
