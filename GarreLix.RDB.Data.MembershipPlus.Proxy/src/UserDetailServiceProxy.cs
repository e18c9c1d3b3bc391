#pragma warning disable 1591

namespace GarreLix.RDB.Data.MembershipPlus
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	
	using GarreLix.RDB.Data.MembershipPlus;
	
	
	/// <summary>
	/// This type is the strong-typed version of the general purpose service interface "IUserDetailService2" used when accessing the server remotely.
	/// 
	/// If you wish to handle server errors on the client side, you must manually assign: DelHandleError.
	/// </summary>
	public class UserDetailServiceProxy : ClientBase<IUserDetailService2>, IUserDetailService2
	{
		public Action<Exception> DelHandleError;
		
		public UserDetailServiceProxy() : 
				base("HTTP")
		{
		}
        
		public UserDetailServiceProxy(string svcConfig) : 
				base(svcConfig)
		{
		}
		
		public UserDetailServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}
		
#region IUserDetailService Members

		/// <summary>
		/// Just returns the definition of this collection (entity set)
		/// </summary>
		public UserDetailSet GetSetInfo(CallContext cntx, string filter)
		{
			try
			{
				return base.Channel.GetSetInfo(cntx, filter);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
			
		/// <summary>
		/// Add/Update entities on the server side.
		/// </summary>
		public ChangeOpResults<UserDetailUpdateResult> AddOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities)
		{
			try
			{
				return base.Channel.AddOrUpdateEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
			
		/// <summary>
		/// Enqueue a list of new or updated entities on the server for later execution.
		/// </summary>
		public void EnqueueNewOrUpdateEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities)
		{
			try
			{
				base.Channel.EnqueueNewOrUpdateEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
		
		/// <summary>
		/// Delete entities on server side
		/// </summary>
		public OperationResults DeleteEntities(CallContext cntx, UserDetailSet set, UserDetail[] entities)
		{
			try
			{
				return base.Channel.DeleteEntities(cntx, set, entities);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query the next page block from the entity set given a filtering expression and previous last object
		/// </summary>
		public UserDetailPageBlock NextPageBlock(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, UserDetail prevlast)
		{
			try
			{
				if (prevlast != null) prevlast = prevlast.ShallowCopy(false);
				return base.Channel.NextPageBlock(cntx, set, qexpr, prevlast);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query for page of entities from the entity set given a filtering expression and previous last object
		/// </summary>
		public IEnumerable<UserDetail> GetPageItems(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, UserDetail prevlast)
		{
			try
			{
				if (prevlast != null) prevlast = prevlast.ShallowCopy(false);
				return base.Channel.GetPageItems(cntx, set, qexpr, prevlast);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		/// <summary>
		/// Query the entity count of the entity set given a filtering expression
		/// </summary>
		public Int64 QueryEntityCount(CallContext cntx, UserDetailSet set, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.QueryEntityCount(cntx, set, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return 0;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the entity set given a filtering expression
		/// </summary>
		public IEnumerable<UserDetail> QueryDatabase(CallContext cntx, UserDetailSet set, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.QueryDatabase(cntx, set, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		
		/// <summary>
		/// Query the entity objects of the entity set given a filtering expression limiting the max items returned
		/// </summary>
		public IEnumerable<UserDetail> QueryDatabaseLimited(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, int maxRecords)
		{
			try
			{
				return base.Channel.QueryDatabaseLimited(cntx, set, qexpr, maxRecords);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity count of the constrained entity set given a filtering expression
		/// </summary>
		public Int64 ConstraintQueryEntityCount(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintQueryEntityCount(cntx, set, constraints, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return 0;
			}
		}
		
		
		
		/// <summary>
		/// Check the constraint bined sets for pointers (primary keys) of entites that match the searching criteria.
		/// </summary>
		public ConstraintsPtr[] ConstraintsFindMatches(CallContext cntx, UserDetailSet set, UserDetailSetConstraints[] cnstSets, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintsFindMatches(cntx, set, cnstSets, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the constrained entity set given a filtering expression
		/// </summary>
		public IEnumerable<UserDetail> ConstraintQuery(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr)
		{
			try
			{
				return base.Channel.ConstraintQuery(cntx, set, constraints, qexpr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		/// <summary>
		/// Query the entity objects of the constrained entity set given a filtering expression limiting the max items returned
		/// </summary>
		public IEnumerable<UserDetail> ConstraintQueryLimited(CallContext cntx, UserDetailSet set, UserDetailSetConstraints constraints, QueryExpresion qexpr, int maxRecords)
		{
			try
			{
				return base.Channel.ConstraintQueryLimited(cntx, set, constraints, qexpr, maxRecords);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		public GarreLix.RDB.Data.MembershipPlus.Application_ MaterializeApplication_Ref(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserDetail entity)
		{
			try
			{
				return base.Channel.MaterializeApplication_Ref(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public GarreLix.RDB.Data.MembershipPlus.User MaterializeUserRef(CallContext cntx, GarreLix.RDB.Data.MembershipPlus.UserDetail entity)
		{
			try
			{
				return base.Channel.MaterializeUserRef(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		public UserDetailSetConstraintsColl QuerySetConstraints(CallContext cntx, UserDetailSet set, QueryExpresion qexpr, int max, string nextId)
		{
			try
			{
				return base.Channel.QuerySetConstraints(cntx, set, qexpr, max, nextId);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
#endregion
		
		
		public UserDetail LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityByKey(cntx, _ApplicationID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public UserDetail LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
		{
			try
			{
				return base.Channel.LoadEntityGraphRecurs(cntx, _ApplicationID, _UserID, excludedSets, futherDrillSets);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public List<UserDetail> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityByNature(cntx, _ApplicationID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public string LoadEntityDescription(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityDescription(cntx, _ApplicationID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public void UpdateEntityDescription(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, string data)
		{
			try
			{
				base.Channel.UpdateEntityDescription(cntx, _ApplicationID, _UserID, data);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
		public byte[] LoadEntityPhoto(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID)
		{
			try
			{
				return base.Channel.LoadEntityPhoto(cntx, _ApplicationID, _UserID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public void UpdateEntityPhoto(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.String _ApplicationID, System.String _UserID, Nullable<System.DateTime> _PhotoLastModified, System.String _PhotoMime, byte[] data)
		{
			try
			{
				base.Channel.UpdateEntityPhoto(cntx, _ApplicationID, _UserID, _PhotoLastModified, _PhotoMime, data);
			}
			catch (Exception ex)
			{
				HandleError(ex);
			}
		}
				
		public TokenOptions GetNextSorterOps(CallContext cntx, List<QToken> sorters)
		{
			try
			{
				return base.Channel.GetNextSorterOps(cntx, sorters);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		public TokenOptions GetNextFilterOps(CallContext cntx, QueryExpresion qexpr, string tkstr)
		{
			try
			{
				return base.Channel.GetNextFilterOps(cntx, qexpr, tkstr);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}

		/// <summary>
		/// Call user application assigned event handler
		/// </summary>
        private void HandleError(Exception ex)
        {
			if (DelHandleError != null)
			{
				DelHandleError(ex);
			}
			else
			{
				throw new Exception("server exception", ex);
			}
		}      
	}
}
#pragma warning restore 1591
