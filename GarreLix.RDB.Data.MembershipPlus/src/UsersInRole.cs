/*
 * Models one user's assignment to a role, keyed by RoleID and UserID. The editable SubPriority,
 * LastModified and AdminID fields each track their own changes. Their setters raise the matching
 * modified flag unless IsInitializing is on, and ShallowCopy and NormalizeValues turn it on while
 * they fill in values. MergeChanges, UpdateChanges and NormalizeValues read or set those flags to
 * carry edits between copies and to decide IsEntityChanged. The related role and users come from
 * delegates the caller supplies. The Auto delegates run from the property getters, and the Del
 * delegates run only through the Load methods.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	[DataContract]
	public class UsersInRole : IDbEntity
	{
		public bool IsOperationHandled;


		/// <summary>
		/// Joins the key parts, so RoleID 3 and UserID "u1" give "3:u1". A null UserID leaves just
		/// "3:".
		/// </summary>
		public string CacheKey
		{
			get
			{
				return this.RoleID.ToString()+":"+this.UserID;
			} // get
		} // cachekey

		[DataMember]
		public bool IsPersisted
		{
			get { return _isPersisted; }
			set { _isPersisted = value; }
		}

		/// <summary>
		/// Not serialized. While it is true, the tracked setters store values without raising their
		/// modified flags.
		/// </summary>
		public bool IsInitializing
		{
			get { return _isInitializing; }
			set { _isInitializing = value; }
		}

		[DataMember]
		public int UpdateIndex
		{
			get { return _updateIndex; }
			set { _updateIndex = value; }
		}
		
		/// <summary>
		/// Built on the first read and then cached, so later changes to the user or role do not
		/// refresh it. An assigned or deserialized value is kept as it is.
		/// </summary>
		[DataMember]
		public string DistinctString
		{
			get
			{
				if (this._distinctString == null)
				{
					this._distinctString = GetDistinctString(true);
				}
				return _distinctString;
			}
			set
			{
				this._distinctString = value;
			}
		}

		/// <summary>
		/// Runs the Del loaders first and then formats "&lt;user&gt; as &lt;role&gt;" from each
		/// side's DistinctString. Reading the properties afterwards can also call the Auto loaders
		/// if a side is still null. A missing side becomes an empty string, so a user with no role
		/// gives "&lt;user&gt; as ".
		/// </summary>
		private string GetDistinctString(bool ShowPathInfo)
		{
			this.LoadUser_UserID();
			this.LoadRoleRef();

			return string.Format("{0} as {1}"
				, this.User_UserID == null ? "" : this.User_UserID.DistinctString
				, this.RoleRef == null ? "" : this.RoleRef.DistinctString
);
		}
		
		/// <summary>
		/// Starts true through its field initializer. UpdateChanges, NormalizeValues and
		/// ShallowCopy set it.
		/// </summary>
		[DataMember]
		public bool IsEntityChanged
		{
			get { return _isEntityChanged; }
			set { _isEntityChanged = value; }
		}

		[DataMember]
		public bool IsDeleted
		{
			get { return _isDeleted; }
			set { _isDeleted = value; }
		}

		/// <summary>
		/// The key fields and AssignDate are not change-tracked, and their setters only assign.
		/// </summary>
		[Editable(false)]
		[DataMember(IsRequired = true)]
		[Required]
		[Key]
		public int RoleID
		{
			get
			{
				return _RoleID;
			}
			set
			{
				if (this._RoleID != value)
				{
					this._RoleID = value;
				}
			}
		}

		[Key]
		[Editable(false)]
		[DataMember(IsRequired = true)]
		public string UserID
		{
			get
			{
				return _UserID;
			}
			set
			{
				if (this._UserID != value)
				{
					this._UserID = value;
				}
			}
		}

		[DataMember(IsRequired = true)]
		[Required]
		[Editable(false)]
		public DateTime AssignDate
		{
			get
			{
				return _AssignDate;
			}
			set
			{
				if (this._AssignDate != value)
				{
					this._AssignDate = value;
				} // if
			} // set
		} // p

		[DataMember(IsRequired = true)]
		[Required]
		[Editable(true)]
		public int SubPriority
		{
			get
			{
				return _SubPriority;
			}
			set
			{
				// Only a real change counts. Setting the same value never raises the flag, and
				// during initialization an existing flag is left untouched.
				if (this._SubPriority != value)
				{
					this._SubPriority = value;
					if (!this.IsInitializing)
						this.IsSubPriorityModified = true;
				} // if
			} // set
		} // p

		[DataMember]
		public bool IsSubPriorityModified
		{
			get
			{
				return _isSubPriorityModified;
			}
			set
			{
				_isSubPriorityModified = value;
			}
		}

		[Editable(true)]
		[DataMember(IsRequired = false)]
		public DateTime? LastModified
		{
			get
			{
				return _LastModified;
			}
			set
			{
				// Nullable comparison, so going from null to a date or from a date to null also
				// counts as a change.
				if (this._LastModified != value)
				{
					this._LastModified = value;
					if (!this.IsInitializing)
						this.IsLastModifiedModified = true;
				} // if
			} // set
		} // p

		[DataMember]
		public bool IsLastModifiedModified
		{
			get
			{
				return _isLastModifiedModified;
			}
			set
			{
				_isLastModifiedModified = value;
			}
		}

		[DataMember(IsRequired = true)]
		[Required]
		[Editable(true)]
		public string AdminID
		{
			get
			{
				return _AdminID;
			}
			set
			{
				// Strings compare by value, so reassigning equal text raises nothing, while null
				// to "" does unless IsInitializing is on.
				if (this._AdminID != value)
				{
					this._AdminID = value;
					if (!this.IsInitializing)
						this.IsAdminIDModified = true;
				} // if
			} // set
		} // p

		[DataMember]
		public bool IsAdminIDModified
		{
			get
			{
				return _isAdminIDModified;
			}
			set
			{
				_isAdminIDModified = value;
			}
		}

		private Role _RoleRef;
		[DataMember]
		public Role RoleRef
		{
			// Fills the role from AutoLoadRoleRef on the first read. If the delegate returns null,
			// it is called again on the next read.
			get
			{
				if (this._RoleRef == null)
					if (this.AutoLoadRoleRef != null)
						this._RoleRef = this.AutoLoadRoleRef();
				return _RoleRef;
			}
			set
			{
				this._RoleRef = value;
			}
		}

		/// <summary>
		/// DelLoadRoleRef runs only from LoadRoleRef, which never replaces a role that is already
		/// present.
		/// </summary>
		public Func<Role> DelLoadRoleRef;
		public Func<Role> AutoLoadRoleRef;
		public void LoadRoleRef()
		{
			if (this._RoleRef != null) 
				return;
			if (this.DelLoadRoleRef != null)
				this._RoleRef = this.DelLoadRoleRef();
		} // Load RoleRef

		private User _User_UserID;
		[DataMember]
		public User User_UserID
		{
			get
			{
				if (this._User_UserID == null)
					if (this.AutoLoadUser_UserID != null)
						this._User_UserID = this.AutoLoadUser_UserID();
				return _User_UserID;
			}
			set
			{
				this._User_UserID = value;
			}
		}

		/// <summary>
		/// The user named by UserID loads the same way: LoadUser_UserID keeps an existing user, and
		/// the getter keeps retrying the Auto delegate while the user is null.
		/// </summary>
		public Func<User> DelLoadUser_UserID;
		public Func<User> AutoLoadUser_UserID;
		public void LoadUser_UserID()
		{
			if (this._User_UserID != null) 
				return;
			if (this.DelLoadUser_UserID != null)
				this._User_UserID = this.DelLoadUser_UserID();
		} // Load User_UserID

		private User _User_AdminID;
		[DataMember]
		public User User_AdminID
		{
			get
			{
				if (this._User_AdminID == null)
					if (this.AutoLoadUser_AdminID != null)
						this._User_AdminID = this.AutoLoadUser_AdminID();
				return _User_AdminID;
			}
			set
			{
				this._User_AdminID = value;
			}
		}

		public Func<User> DelLoadUser_AdminID;
		public Func<User> AutoLoadUser_AdminID;
		public void LoadUser_AdminID()
		{
			if (this._User_AdminID != null) 
				return;
			if (this.DelLoadUser_AdminID != null)
				this._User_AdminID = this.DelLoadUser_AdminID();
		} // Load User_AdminID

		private int _updateIndex = -1;
		private bool _isPersisted;
		private bool _isInitializing;
		private string _distinctString;
		private bool _isEntityChanged = true;
		private bool _isDeleted;
		private int _RoleID;
		private string _UserID;
		private DateTime _AssignDate = default(DateTime);
		private int _SubPriority;
		private bool _isSubPriorityModified;
		private DateTime? _LastModified = default(DateTime?);
		private bool _isLastModifiedModified;
		private string _AdminID;
		private bool _isAdminIDModified;

		/// Default public constructor
		public UsersInRole()
		{
		} // c'tor for new in memory


		/// <summary>
		/// Compares only the key pair, using ordinal string equality for UserID. Two copies with
		/// different SubPriority, AdminID or flags still match, and null gives false.
		/// </summary>
		public bool IsEntityIdentical(UsersInRole other)
		{
			if (other == null) 
				return false; 

			if (this.RoleID != other.RoleID) 
				return false; 

			if (this.UserID != other.UserID) 
				return false; 

			return true;
		} // IsEntityIdentical

		/// <summary>
		/// Uses the same key-only test as IsEntityIdentical.
		/// </summary>
		public bool IsEntityTheSame(UsersInRole other)
		{
			if (other == null) 
				return false; 

			if (this.RoleID != other.RoleID)
				return false;

			if (this.UserID != other.UserID)
				return false;

			return true;
		} // IsEntityTheSame

		/// <summary>
		/// syncs changes of new to current while respecting Ismodified info
		/// </summary>
		/// <param name="from">the newly retrived data</param>
		public static void MergeChanges(UsersInRole from, UsersInRole to)
		{
			// For a persisted target, a field is taken from the source only when the source
			// changed it and the target did not, so the target's own edits win. For example,
			// from.SubPriority 5 flagged and to.SubPriority 2 unflagged leave to at 5 and flagged.
			// The keys and AssignDate are left alone here.
			if (to.IsPersisted)
			{
				if (from.IsSubPriorityModified && !to.IsSubPriorityModified)
				{
					to.SubPriority = from.SubPriority;
					to.IsSubPriorityModified = true;
				}

				if (from.IsLastModifiedModified && !to.IsLastModifiedModified)
				{
					to.LastModified = from.LastModified;
					to.IsLastModifiedModified = true;
				}

				if (from.IsAdminIDModified && !to.IsAdminIDModified)
				{
					to.AdminID = from.AdminID;
					to.IsAdminIDModified = true;
				}

			} // if IsPersisted 
			else // no persistence still exist
			{
				// An unpersisted target takes every value and flag from the source, including
				// IsPersisted and the keys.
				to.IsPersisted = from.IsPersisted;

				to.RoleID = from.RoleID;

				to.UserID = from.UserID;

				to.AssignDate = from.AssignDate;

				to.SubPriority = from.SubPriority;
				to.IsSubPriorityModified = from.IsSubPriorityModified;

				to.LastModified = from.LastModified;
				to.IsLastModifiedModified = from.IsLastModifiedModified;

				to.AdminID = from.AdminID;
				to.IsAdminIDModified = from.IsAdminIDModified;
			} // else if persisted
		} // MergeChanges


		/// <summary>
		/// updates changes of freshly retrieved data back to the currently retrieved version being in memory
		/// it calculates the IsModified flags besides updating the values
		/// </summary>
		public void UpdateChanges(UsersInRole newdata)
		{
			// Only SubPriority, LastModified and AdminID are compared and copied. Flags are set on a
			// difference and never cleared. For example, new SubPriority 2 against a current 1
			// gives a count of 1, so IsEntityChanged becomes true, and equal data sets it false.
			int changeCount = 0;
			if (this.SubPriority != newdata.SubPriority)
			{
				this.SubPriority = newdata.SubPriority;
				this.IsSubPriorityModified = true;
				changeCount++;
			}

			if (this.LastModified != newdata.LastModified)
			{
				this.LastModified = newdata.LastModified;
				this.IsLastModifiedModified = true;
				changeCount++;
			}

			if (this.AdminID != newdata.AdminID)
			{
				this.AdminID = newdata.AdminID;
				this.IsAdminIDModified = true;
				changeCount++;
			}

			this.IsEntityChanged = changeCount > 0;

		} // UpdateCurrentChanges

		/// re-setting entity changed property is important 
		/// because some properties may have been initialized during the transfer
		public void NormalizeValues()
		{
			// Initialization is turned on so that replacing a null AdminID with "" does not mark
			// AdminID modified.
			this.IsInitializing = true;

			if (this.AdminID == null)
				this.AdminID = ""; 

			// An entity already marked changed stays changed. Otherwise it becomes changed if any
			// field flag is set.
			if (!this.IsEntityChanged)
			{ 
			this.IsEntityChanged = this.IsSubPriorityModified || 
			  this.IsLastModifiedModified || 
			  this.IsAdminIDModified;
			} // if
			// This is cleared even if it was on before the call, so later setter calls track edits
			// again.
			this.IsInitializing = false;
		} // Normalize

		/// <summary>
		/// Creates an instance copy of the current instance
		/// </summary>
		/// <param name="allData">true if the entire data should be copied. Default value is false, meaning just the instance data is going to be copied.</param>
		public UsersInRole ShallowCopy(bool allData = false)
		{
			// Values are copied with IsInitializing on, so every modified flag in the copy starts
			// false. The copy is then marked persisted and unchanged whatever this instance's
			// state. Its DistinctString is computed from this instance, which may run this
			// instance's loaders. The references, delegates and flags themselves are not copied.
			UsersInRole result = new UsersInRole();
			result.IsInitializing = true;
			result.RoleID = this.RoleID;
			result.UserID = this.UserID;
			result.AssignDate = this.AssignDate;
			result.SubPriority = this.SubPriority;
			result.LastModified = this.LastModified;
			result.AdminID = this.AdminID;

			result.DistinctString = this.GetDistinctString(true);
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;

			return result;
		}

		/// <summary>
		/// Multi-line CRLF dump. Each tracked field is tagged "(modified)" or "(unchanged)" from
		/// its flag, and a null LastModified prints "null".
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			result.Append("\r\n----===== [[UsersInRole]] =====----");
			result.Append("\r\n  RoleID = " + this.RoleID);
			result.Append(" (natural id)");
			result.Append("\r\n  UserID = '" + this.UserID + "'");
			result.Append(" (natural id)");
			result.Append("\r\n  AssignDate = " + this.AssignDate);

			result.Append("\r\n  SubPriority = " + this.SubPriority);
			if (this.IsSubPriorityModified)
				result.Append(" (modified)");
			else
				result.Append(" (unchanged)");

			result.Append("\r\n  LastModified = " + (this.LastModified.HasValue ? this.LastModified.Value.ToString() : "null"));
			if (this.IsLastModifiedModified)
				result.Append(" (modified)");
			else
				result.Append(" (unchanged)");

			result.Append("\r\n  AdminID = '" + this.AdminID + "'");
			if (this.IsAdminIDModified)
				result.Append(" (modified)");
			else
				result.Append(" (unchanged)");
			result.Append("\r\n");
			return result.ToString();
		}

}
}
