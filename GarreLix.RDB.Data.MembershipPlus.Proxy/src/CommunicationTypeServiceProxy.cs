#pragma warning disable 1591

namespace GarreLix.RDB.Data.MembershipPlus
{
	using System;
	using System.Collections.Generic;
	using System.ServiceModel;
	
	using GarreLix.RDB.Data.MembershipPlus;
	
	
	/// <summary>
	/// This type is the strong-typed version of the general purpose service interface "ICommunicationTypeService2" used when accessing the server remotely.
	/// 
	/// If you wish to handle server errors on the client side, you must manually assign: DelHandleError.
	/// </summary>
	public class CommunicationTypeServiceProxy : ClientBase<ICommunicationTypeService2>, ICommunicationTypeService2
	{
		public Action<Exception> DelHandleError;
		
		public CommunicationTypeServiceProxy() : 
				base("HTTP")
		{
		}
        
		public CommunicationTypeServiceProxy(string svcConfig) : 
				base(svcConfig)
		{
		}
		
		public CommunicationTypeServiceProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}
		
#region ICommunicationTypeService Members

		/// <summary>
		/// Just returns the definition of this collection (entity set)
		/// </summary>
		public CommunicationTypeSet GetSetInfo(CallContext cntx, string filter)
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
		public ChangeOpResults<CommunicationTypeUpdateResult> AddOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities)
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
		public void EnqueueNewOrUpdateEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities)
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
		public OperationResults DeleteEntities(CallContext cntx, CommunicationTypeSet set, CommunicationType[] entities)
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
		public CommunicationTypePageBlock NextPageBlock(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, CommunicationType prevlast)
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
		public IEnumerable<CommunicationType> GetPageItems(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, CommunicationType prevlast)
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
		public Int64 QueryEntityCount(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr)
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
		public IEnumerable<CommunicationType> QueryDatabase(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr)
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
		public IEnumerable<CommunicationType> QueryDatabaseLimited(CallContext cntx, CommunicationTypeSet set, QueryExpresion qexpr, int maxRecords)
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

		public CommunicationSet MaterializeCommunications(CallContext cntx, CommunicationType entity)
		{
			try
			{
				return base.Channel.MaterializeCommunications(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		public IEnumerable<Communication> MaterializeAllCommunications(CallContext cntx, CommunicationType entity)
		{
			try
			{
				return base.Channel.MaterializeAllCommunications(cntx, entity.ShallowCopy(false));
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
#endregion
		
		
		public CommunicationType LoadEntityByKey(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID)
		{
			try
			{
				return base.Channel.LoadEntityByKey(cntx, _ID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public CommunicationType LoadEntityGraphRecurs(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID, EntitySetType[] excludedSets, EntitySetRelation[] futherDrillSets)
		{
			try
			{
				return base.Channel.LoadEntityGraphRecurs(cntx, _ID, excludedSets, futherDrillSets);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
			}
		}
		
		
		public List<CommunicationType> LoadEntityByNature(GarreLix.RDB.Data.MembershipPlus.CallContext cntx, System.Int32 _ID)
		{
			try
			{
				return base.Channel.LoadEntityByNature(cntx, _ID);
			}
			catch (Exception ex)
			{
				HandleError(ex);
				return null;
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
