/*
 * A record of a change to a user's role assignment, made by an operator.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Keyed by int ID. Only ChangeType raises a modified flag, so setting RoleID, UserID,
	/// OperatorID or ChangeDate leaves no trace in any flag. It holds a Role reference and two
	/// separate User references, User_UserID and User_OperatorID, each loaded lazily.
	/// </summary>
	[DataContract]
	public class UsersRoleHistory : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			get { return this.ID.ToString(); }
		}

		[DataMember]
		public bool IsPersisted { get; set; }

		public bool IsInitializing
		{
			get { return _isInitializing; }
			set { _isInitializing = value; }
		}

		[DataMember]
		public int UpdateIndex { get; set; } = -1;

		[DataMember]
		public string DistinctString
		{
			get
			{
				if (_distinctString == null)
					_distinctString = GetDistinctString();
				return _distinctString;
			}
			set { _distinctString = value; }
		}

		private string GetDistinctString()
		{
			// This is also the ID, so ToString repeats it: ID 5 gives "[[UsersRoleHistory]] 5 5".
			return string.Format("{0}", this.ID);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public int ID { get; set; }

		[DataMember]
		public int RoleID { get; set; }

		[DataMember]
		public string UserID { get; set; }

		[DataMember]
		public string OperatorID { get; set; }

		/// <summary>
		/// A non-nullable DateTime, so an unset date is DateTime.MinValue rather than null, and
		/// ShallowCopy copies it as such.
		/// </summary>
		[DataMember]
		public DateTime ChangeDate { get; set; }

		private string _ChangeType;

		[DataMember]
		[Editable(true)]
		public string ChangeType
		{
			get { return _ChangeType; }
			set
			{
				// Ordinal string comparison, so a change in letter case alone counts as a change.
				if (_ChangeType != value)
				{
					_ChangeType = value;
					if (!IsInitializing)
						IsChangeTypeModified = true;
				}
			}
		}

		[DataMember]
		public bool IsChangeTypeModified { get; set; }

		private Role _RoleRef;
		[DataMember]
		public Role RoleRef
		{
			get
			{
				// A null result from AutoRoleRef is not cached, so the delegate runs again on
				// every read until it returns a role.
				if (_RoleRef == null && AutoRoleRef != null)
					_RoleRef = AutoRoleRef();
				return _RoleRef;
			}
			set { _RoleRef = value; }
		}

		public Func<Role> DelLoadRoleRef;
		public Func<Role> AutoRoleRef;
		public void LoadRoleRef()
		{
			if (_RoleRef != null)
				return;
			if (DelLoadRoleRef != null)
				_RoleRef = DelLoadRoleRef();
		}

		/// <summary>
		/// Cached apart from User_OperatorID, with its own delegates. Loading one User reference
		/// never fills the other, even when UserID and OperatorID are equal.
		/// </summary>
		private User _User_UserID;
		[DataMember]
		public User User_UserID
		{
			get
			{
				if (_User_UserID == null && AutoUser_UserID != null)
					_User_UserID = AutoUser_UserID();
				return _User_UserID;
			}
			set { _User_UserID = value; }
		}

		public Func<User> DelLoadUser_UserID;
		public Func<User> AutoUser_UserID;
		public void LoadUser_UserID()
		{
			if (_User_UserID != null)
				return;
			if (DelLoadUser_UserID != null)
				_User_UserID = DelLoadUser_UserID();
		}

		private User _User_OperatorID;
		[DataMember]
		public User User_OperatorID
		{
			get
			{
				if (_User_OperatorID == null && AutoUser_OperatorID != null)
					_User_OperatorID = AutoUser_OperatorID();
				return _User_OperatorID;
			}
			set { _User_OperatorID = value; }
		}

		public Func<User> DelLoadUser_OperatorID;
		public Func<User> AutoUser_OperatorID;
		/// <summary>
		/// Uses only DelLoadUser_OperatorID. An already held User, or a missing delegate, makes it
		/// return without a call.
		/// </summary>
		public void LoadUser_OperatorID()
		{
			if (_User_OperatorID != null)
				return;
			if (DelLoadUser_OperatorID != null)
				_User_OperatorID = DelLoadUser_OperatorID();
		}

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public UsersRoleHistory ShallowCopy(bool allData = false)
		{
			var result = new UsersRoleHistory();
			// Keeps the ChangeType assignment from raising IsChangeTypeModified on the copy. The
			// other copied values raise no flag anyway.
			result.IsInitializing = true;
			result.ID = this.ID;
			result.RoleID = this.RoleID;
			result.UserID = this.UserID;
			result.OperatorID = this.OperatorID;
			result.ChangeDate = this.ChangeDate;
			result.ChangeType = this.ChangeType;
			// Computed from this object's ID, which the copy shares, so it equals what the copy
			// would compute itself.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			return "[[UsersRoleHistory]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
