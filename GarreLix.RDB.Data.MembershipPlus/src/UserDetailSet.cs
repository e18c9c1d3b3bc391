/*
 * Describes a paged query over the user details table. It holds page and block sizes, a filter
 * string, sorters, the total entity count and the loaded pages. Its cache key comes from the
 * paging settings and the filter alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UserDetailSet
	{
		private string[] _GenderValues;
		[DataMember]
		public string[] GenderValues
		{
			get 
			{
				// Always returns the fixed list "M", "F", "B", because the empty setter ignores
				// assigned and deserialized values.
				if (_GenderValues == null)
					_GenderValues = new string[] { "M", 
						"F", 
						"B"  
					};
				return _GenderValues;
			}
			set
			{
			}
		}

		/// <summary>
		/// Defaults to 15 items per page and 10 pages per block.
		/// </summary>
		private int _pageSize = 15;
		[DataMember]
		public int PageSize_
		{
			get { return _pageSize; }
			set { _pageSize = value; }
		}

		private int _pageBlockSize = 10;
		[DataMember]
		public int PageBlockSize
		{
			get { return _pageBlockSize; }
			set { _pageBlockSize = value; }
		}

		/// <summary>
		/// Not a data member, so only the constructor gives it a value.
		/// </summary>
		public string NameSpace
		{
			get;
			set;
		}

		[DataMember]
		public string SetKindName
		{
			get;
			set;
		}

		[DataMember]
		public string Name
		{
			get;
			set;
		}

		[DataMember]
		public string EntityName
		{
			get;
			set;
		}

		private bool _doesSetExist;
		[DataMember]
		public bool DoesSetExist
		{
			get { return _doesSetExist; }
			set { _doesSetExist = value; }
		}

		private bool _syncTimeStampFieldExist;
		[DataMember]
		public bool HasSyncTimeStampField
		{
			get { return _syncTimeStampFieldExist; }
			set { _syncTimeStampFieldExist = value; }
		}

		private long _entityCount = 0;

		/// <summary>
		/// Database total count based on all pages and not just the current page
		/// </summary>
		[DataMember]
		public long EntityCount
		{
			get { return _entityCount; }
			set { _entityCount = value; }
		}

		[DataMember]
		public string SetFilter
		{
			get;
			set;
		}

		[DataMember]
		public List<QToken> Sorters
		{
			get;
			set;
		}

		private List<UserDetailPage> _pages;
		[DataMember]
		public List<UserDetailPage> Pages
		{
			get { return _pages; }
			set { _pages = value; }
		}

		private List<UserDetailPage> _pagesWindow;
		[DataMember]
		public List<UserDetailPage> PagesWindow
		{
			get { return _pagesWindow; }
			set { _pagesWindow = value; }
		}

		public string CacheKey
		{
			get
			{
				// Default sizes with no filter give "15.10.", and a SetFilter of "x" gives
				// "15.10.x". Sorters, counts and names are not part of the key.
				return this.PageSize_ + "." + this.PageBlockSize + "." + (this.SetFilter == null ? "" : this.SetFilter);
			} // CacheKey
		} // CacheKey

		/// c'tor: UserDetailSet
		public UserDetailSet()
		{
			// The data contract serializer skips constructors and field initializers, so a
			// received instance gets these values only from the message and NameSpace stays null.
			this.NameSpace = "dbo";
			this.Name = "UserDetails Table";
			this.EntityName = "UserDetail";
			// Pages starts as an empty list, while PagesWindow stays null until it is assigned.
			_pages = new List<UserDetailPage>();
		} // c'tor
	}
}
