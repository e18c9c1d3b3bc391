/*
 * A role of an application. ParentID points at the upper role, so roles form a hierarchy
 * whose path is written with dots (a.b).
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Only DisplayName, Description and RolePriority track edits. ID, ApplicationID, RoleName and
	/// ParentID are plain properties, so changing them raises no flag.
	/// </summary>
	[DataContract]
	public class Role : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			// The int key as text: ID 12 gives "12".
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
				// Built from RoleName on the first read and then cached, so renaming the role
				// keeps the old value until this is set to null.
				if (_distinctString == null)
					_distinctString = GetDistinctString();
				return _distinctString;
			}
			set { _distinctString = value; }
		}

		private string GetDistinctString()
		{
			return string.Format("{0}", this.RoleName);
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
		public string ApplicationID { get; set; }

		[DataMember]
		public string RoleName { get; set; }

		private string _DisplayName;

		[DataMember]
		[Editable(true)]
		public string DisplayName
		{
			get { return _DisplayName; }
			set
			{
				// Assigning an equal string does nothing, and only a change made outside
				// initialization raises the flag.
				if (_DisplayName != value)
				{
					_DisplayName = value;
					if (!IsInitializing)
						IsDisplayNameModified = true;
				}
			}
		}

		[DataMember]
		public bool IsDisplayNameModified { get; set; }

		private string _Description;

		[DataMember]
		[Editable(true)]
		public string Description
		{
			get { return _Description; }
			set
			{
				if (_Description != value)
				{
					_Description = value;
					if (!IsInitializing)
						IsDescriptionModified = true;
				}
			}
		}

		[DataMember]
		public bool IsDescriptionModified { get; set; }

		/// <summary>
		/// Nullable, with null meaning no upper role. UpperRef is not checked against it.
		/// </summary>
		[DataMember]
		public int? ParentID { get; set; }

		private int _RolePriority;

		[DataMember]
		[Editable(true)]
		public int RolePriority
		{
			get { return _RolePriority; }
			set
			{
				// Compared as an int. On a new Role, assigning 0 matches the default and raises no
				// flag, while assigning 5 sets IsRolePriorityModified.
				if (_RolePriority != value)
				{
					_RolePriority = value;
					if (!IsInitializing)
						IsRolePriorityModified = true;
				}
			}
		}

		[DataMember]
		public bool IsRolePriorityModified { get; set; }

		private Role _UpperRef;
		[DataMember]
		public Role UpperRef
		{
			get
			{
				// Loaded through AutoUpperRef on the first read that finds nothing cached. Nothing
				// checks that the loaded role's ID equals ParentID.
				if (_UpperRef == null && AutoUpperRef != null)
					_UpperRef = AutoUpperRef();
				return _UpperRef;
			}
			set { _UpperRef = value; }
		}

		public Func<Role> DelLoadUpperRef;
		public Func<Role> AutoUpperRef;
		public void LoadUpperRef()
		{
			// A reference already held wins, and DelLoadUpperRef is not called.
			if (_UpperRef != null)
				return;
			if (DelLoadUpperRef != null)
				_UpperRef = DelLoadUpperRef();
		}

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public Role ShallowCopy(bool allData = false)
		{
			var result = new Role();
			// Set before copying, so the three tracked setters leave their flags false on the
			// copy.
			result.IsInitializing = true;
			result.ID = this.ID;
			result.ApplicationID = this.ApplicationID;
			result.RoleName = this.RoleName;
			result.DisplayName = this.DisplayName;
			result.Description = this.Description;
			result.ParentID = this.ParentID;
			result.RolePriority = this.RolePriority;
			// Built from this role's current RoleName, not its cached distinct string.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			// ID 12 with RoleName "admin" prints "[[Role]] 12 admin".
			return "[[Role]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
