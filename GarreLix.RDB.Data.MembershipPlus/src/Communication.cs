/*
 * A user's address on one communication channel within an application.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// ID, ApplicationID, TypeID and UserID are plain properties, and AddressInfo is the only field
	/// with change tracking. The application, type and user references resolve through delegates
	/// the caller assigns.
	/// </summary>
	[DataContract]
	public class Communication : IDbEntity
	{
		/// <summary>
		/// While this is true, the AddressInfo setter stores a new value without raising
		/// IsAddressInfoModified. ShallowCopy turns it on around its copying.
		/// </summary>
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			get { return this.ID; }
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
			// The value is built from AddressInfo on the first read and then kept. If AddressInfo
			// changes from "a@x" to "b@x", this still returns "a@x" until DistinctString is
			// assigned or set back to null.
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
			return string.Format("{0}", this.AddressInfo);
		}

		/// <summary>
		/// Starts true, so a freshly constructed entity counts as changed; ShallowCopy clears it.
		/// </summary>
		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string ID { get; set; }

		[DataMember]
		public string ApplicationID { get; set; }

		[DataMember]
		public int TypeID { get; set; }

		[DataMember]
		public string UserID { get; set; }

		private string _AddressInfo;

		[DataMember]
		[Editable(true)]
		public string AddressInfo
		{
			get { return _AddressInfo; }
			set
			{
				// Assigning an equal string does nothing, so the flag only rises on a real change,
				// and nothing in this class lowers it again.
				if (_AddressInfo != value)
				{
					_AddressInfo = value;
					if (!IsInitializing)
						IsAddressInfoModified = true;
				}
			}
		}

		[DataMember]
		public bool IsAddressInfoModified { get; set; }

		private Application_ _Application_Ref;
		[DataMember]
		public Application_ Application_Ref
		{
			get
			{
				// AutoApplication_Ref runs on the first read that finds nothing cached. If it
				// returns null, the next read calls it again.
				if (_Application_Ref == null && AutoApplication_Ref != null)
					_Application_Ref = AutoApplication_Ref();
				return _Application_Ref;
			}
			set { _Application_Ref = value; }
		}

		/// <summary>
		/// Only LoadApplication_Ref uses DelLoadApplication_Ref, and only the getter uses
		/// AutoApplication_Ref; either may stay null.
		/// </summary>
		public Func<Application_> DelLoadApplication_Ref;
		public Func<Application_> AutoApplication_Ref;
		public void LoadApplication_Ref()
		{
			// A reference already held, whether assigned or loaded earlier, wins, and the delegate
			// is not called.
			if (_Application_Ref != null)
				return;
			if (DelLoadApplication_Ref != null)
				_Application_Ref = DelLoadApplication_Ref();
		}

		private CommunicationType _CommunicationTypeRef;
		[DataMember]
		public CommunicationType CommunicationTypeRef
		{
			get
			{
				if (_CommunicationTypeRef == null && AutoCommunicationTypeRef != null)
					_CommunicationTypeRef = AutoCommunicationTypeRef();
				return _CommunicationTypeRef;
			}
			set { _CommunicationTypeRef = value; }
		}

		public Func<CommunicationType> DelLoadCommunicationTypeRef;
		public Func<CommunicationType> AutoCommunicationTypeRef;
		public void LoadCommunicationTypeRef()
		{
			if (_CommunicationTypeRef != null)
				return;
			if (DelLoadCommunicationTypeRef != null)
				_CommunicationTypeRef = DelLoadCommunicationTypeRef();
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
		public Communication ShallowCopy(bool allData = false)
		{
			var result = new Communication();
			// Set before any value is copied, so the AddressInfo setter leaves
			// IsAddressInfoModified false on the copy.
			result.IsInitializing = true;
			result.ID = this.ID;
			result.ApplicationID = this.ApplicationID;
			result.TypeID = this.TypeID;
			result.UserID = this.UserID;
			result.AddressInfo = this.AddressInfo;
			// Built from this entity's current AddressInfo rather than its cached DistinctString,
			// so the copy and the source can differ here.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			// Cleared last, so later edits to the copy are tracked.
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			// With ID "c1" and a distinct string of "a@x", this gives "[[Communication]] c1 a@x".
			return "[[Communication]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
