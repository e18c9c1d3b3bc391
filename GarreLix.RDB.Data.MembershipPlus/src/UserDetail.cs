/*
 * A user's details within one application, keyed by ApplicationID and UserID.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Edits are tracked per property. The Gender and BirthDate setters raise their own IsXModified
	/// flag on a real change unless IsInitializing is set, and nothing in the class clears those
	/// flags. Application_Ref and UserRef are loaded through caller-supplied delegates and kept in
	/// their backing fields.
	/// </summary>
	[DataContract]
	public class UserDetail : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		/// <summary>
		/// Joins both key parts with a colon: ApplicationID "app1" and UserID "u7" give "app1:u7".
		/// A null part is joined as an empty string.
		/// </summary>
		public string CacheKey
		{
			get { return this.ApplicationID+":"+this.UserID; }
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
			// Computed once from UserID and then kept. A later change to UserID does not show here
			// until the property is set to null.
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
			return string.Format("{0}", this.UserID);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string ApplicationID { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string UserID { get; set; }

		private string _Gender;

		[DataMember]
		[Editable(true)]
		public string Gender
		{
			get { return _Gender; }
			set
			{
				if (_Gender != value)
				{
					_Gender = value;
					if (!IsInitializing)
						IsGenderModified = true;
				}
			}
		}

		[DataMember]
		public bool IsGenderModified { get; set; }

		private DateTime? _BirthDate;

		[DataMember]
		[Editable(true)]
		public DateTime? BirthDate
		{
			get { return _BirthDate; }
			set
			{
				// The comparison is lifted: null to a date, or a date to null, counts as a change,
				// while null to null does not.
				if (_BirthDate != value)
				{
					_BirthDate = value;
					if (!IsInitializing)
						IsBirthDateModified = true;
				}
			}
		}

		[DataMember]
		public bool IsBirthDateModified { get; set; }

		private Application_ _Application_Ref;
		[DataMember]
		public Application_ Application_Ref
		{
			// Calls AutoApplication_Ref on a read while nothing is cached. A null result is not
			// cached, so the delegate runs again on the next read.
			get
			{
				if (_Application_Ref == null && AutoApplication_Ref != null)
					_Application_Ref = AutoApplication_Ref();
				return _Application_Ref;
			}
			set { _Application_Ref = value; }
		}

		public Func<Application_> DelLoadApplication_Ref;
		public Func<Application_> AutoApplication_Ref;
		/// <summary>
		/// Loads explicitly through DelLoadApplication_Ref and never uses AutoApplication_Ref. It
		/// does nothing when a reference is already held or no delegate is set.
		/// </summary>
		public void LoadApplication_Ref()
		{
			if (_Application_Ref != null)
				return;
			if (DelLoadApplication_Ref != null)
				_Application_Ref = DelLoadApplication_Ref();
		}

		private User _UserRef;
		[DataMember]
		public User UserRef
		{
			get
			{
				if (_UserRef == null && AutoUserRef != null)
					_UserRef = AutoUserRef();
				return _UserRef;
			}
			set { _UserRef = value; }
		}

		public Func<User> DelLoadUserRef;
		public Func<User> AutoUserRef;
		public void LoadUserRef()
		{
			if (_UserRef != null)
				return;
			if (DelLoadUserRef != null)
				_UserRef = DelLoadUserRef();
		}

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public UserDetail ShallowCopy(bool allData = false)
		{
			var result = new UserDetail();
			// Set before the assignments so that copying Gender and BirthDate does not raise their
			// modified flags on the copy. It is cleared at the end so later edits to the copy are
			// tracked.
			result.IsInitializing = true;
			result.ApplicationID = this.ApplicationID;
			result.UserID = this.UserID;
			result.Gender = this.Gender;
			result.BirthDate = this.BirthDate;
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			return "[[UserDetail]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
