/*
 * Stores and retrieves violation records and violation types in a local SQLite database through
 * query, insert, update, count and delete helpers inherited from RangerDataModel. Every lookup and
 * change builds its row filter by hand as an expression tree. Each filter compares a record
 * property getter with a value held in an anonymous object. InsertViolation adds an OrElse
 * condition only when a violation carries a historical offline ID. Updates pass that filter plus
 * an Action that edits each matched record, so each update method decides which columns it
 * touches. The object-taking overloads of update and delete reduce to the ViolationID overload,
 * and they return false for a null object without any database call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.PrivateProperty.Common;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Violations
{
	/// <summary>
	/// Subclass of RangerDataModel that supplies the two tables it works with and the
	/// violation-specific queries; SQL execution is left to the inherited helpers it calls.
	/// </summary>
	public class ViolationDataModel: RangerDataModel
	{
		public ViolationDataModel() : base()
		{
			Logger.Trace("[ViolationDataModel:ViolationDataModel]");
		}

		/// <summary>
		/// Creates the Violation and ViolationType tables in one CreateTablesAsync call on the
		/// given connection and returns sqlite-net's result object unchanged.
		/// </summary>
		protected async override Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[ViolationDataModel:CreateTables]");
			CreateTablesResult oResult1 = await oConn.CreateTablesAsync<Violation, ViolationType>();
			return oResult1;
		}

		/// <summary>
		/// Drops the Violation table first, then ViolationType, awaiting each in turn. Only the
		/// first drop's count is returned; the second count is written to the trace log and
		/// otherwise discarded, so a caller sees only the Violation drop's result.
		/// </summary>
		protected async override Task<int> DropTables(SQLiteAsyncConnection oConn)
		{
			Logger.Trace("[ViolationDataModel:DropTables]");
			int iResult1 = await oConn.DropTableAsync<Violation>();
			int iResult2 = await oConn.DropTableAsync<ViolationType>();

			Logger.Trace("[ViolationDataModel:DropTables] iResult1=" + iResult1);
			Logger.Trace("[ViolationDataModel:DropTables] iResult2=" + iResult2);
			Logger.Trace("[ViolationDataModel:DropTables] FINAL iResult1=" + iResult1);
			return iResult1;
		}


		/// <summary>
		/// Looks up one violation by ViolationID through QueryFirst and returns it, or null when
		/// the helper returns null. The filter is the tree f =&gt; f.ViolationID ==
		/// captured.lViolationID, where captured is an anonymous object wrapping the argument; for
		/// lViolationID 42 each row's ViolationID is compared with 42.
		/// </summary>
		public async Task<Violation> QueryViolationByViolationID(long lViolationID)
		{
			Violation oResult = null;

			Violation oValueFind;

			System.Linq.Expressions.ParameterExpression oParam1;

			Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] lViolationID=" + lViolationID);

			// This one ParameterExpression object must be used both in the body and as the
			// lambda's parameter; a different ParameterExpression named "f" would be an unrelated
			// parameter, and the tree would fail when compiled.
			oParam1 = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "f");
			oResult = null;

			// get_ViolationID is the getter method behind the ViolationID property, and
			// Expression.Property accepts that MethodInfo in place of a property name. If the
			// property were renamed, GetMethod would return null and building the tree would throw
			// before any query runs.
			oValueFind = await QueryFirst<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oParam1, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oParam1
				)
			);

			if (oValueFind != null)
			{
				Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Found");

				oResult = oValueFind;
			}
			else
			{
				Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Not Found");
				oResult = null;
			}

			Logger.Trace("[ViolationDataModel:QueryViolationByViolationID] Complete");
			return oResult;
		}

		/// <summary>
		/// Looks up one violation by its string OfflineID, returning it, or null when QueryFirst
		/// finds nothing.
		/// </summary>
		public async Task<Violation> QueryViolationByOfflineID(String sOfflineID)
		{
			Violation oResult = null;

			Violation oValueFind;
			String sValidatedOfflineID;

			System.Linq.Expressions.ParameterExpression oParam1;

			oParam1 = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "f");
			oResult = null;

			// The argument goes through StringUtilities.ForceString, and that result is both
			// logged and compared, so the filter never holds the raw argument.
			sValidatedOfflineID = StringUtilities.ForceString(sOfflineID);

			Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] sValidatedOfflineID=" + sValidatedOfflineID);

			// String columns are compared through an explicit String.op_Equality MethodInfo with
			// liftToNull false, so the tree node calls the ordinal string equality operator and
			// yields a bool. The reflection lookup asks for the public static overload taking two
			// strings.
			oValueFind = await QueryFirst<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oParam1, typeof(Violation).GetMethod("get_OfflineID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								sValidatedOfflineID = sValidatedOfflineID
							}), "sValidatedOfflineID"
						)
						, false
						, typeof(String).GetMethod(
							"op_Equality",
							System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public
							, Type.DefaultBinder
							, new Type[] { 
								typeof(String), 
								typeof(String) 
							},
							null
						)
					)
					, oParam1
				)
			);

			if (oValueFind != null)
			{
				Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Found");

				oResult = oValueFind;
			}
			else
			{
				Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Not Found");
				oResult = null;
			}

			Logger.Trace("[ViolationDataModel:QueryViolationByOfflineID] Complete");
			return oResult;
		}


		/// <summary>
		/// Returns every violation whose CompanyLotID equals the argument. The ordering key is
		/// CreatedDate, passed to the base Query helper together with the flag true.
		/// </summary>
		public async Task<List<Violation>> QueryViolationsByLot(long lCompanyLotID)
		{
			List<Violation> oResult = null;
			List<Violation> oValueFind;

			System.Linq.Expressions.ParameterExpression oParam1;
			System.Linq.Expressions.ParameterExpression oParam2;


			oParam1 = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "f");
			oParam2 = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "s");
			oResult = null;

			Logger.Trace("[ViolationDataModel:QueryViolationsByLot] lCompanyLotID=" + lCompanyLotID);

			// The second lambda selects CreatedDate to match the DateTime type argument given to
			// Query; a getter of another type would make Expression.Lambda throw, because the body
			// must match Func<Violation, DateTime>.
			oValueFind = await Query<Violation, DateTime>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oParam1, typeof(Violation).GetMethod("get_CompanyLotID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lCompanyLotID = lCompanyLotID
							}), "lCompanyLotID"
						)
					)
					, oParam1
				),

				System.Linq.Expressions.Expression.Lambda<Func<Violation, DateTime>>(
					System.Linq.Expressions.Expression.Property(
						oParam2, typeof(Violation).GetMethod("get_CreatedDate")
					), oParam2
				)

				, true
			);

			// A null from Query becomes an empty list, so callers can read Count and iterate
			// without a null check. The Found trace is written for any non-null list, including an
			// empty one.
			if (oValueFind != null)
			{
				Logger.Trace("[ViolationDataModel:QueryViolationsByLot] Found");
				oResult = oValueFind;
			}
			else
			{
				oResult = new List<Violation>();
			}

			Logger.Trace("[ViolationDataModel:QueryViolationsByLot] oResult.Count=" + oResult.Count);

			return oResult;
		}


		/// <summary>
		/// Same pattern as QueryViolationsByLot, applied to the violation types of one lot. Results
		/// are ordered by Description as a string key, and an empty list is returned in place of
		/// null.
		/// </summary>
		public async Task<List<ViolationType>> QueryViolationTypesByLot(long lCompanyLotID)
		{
			List<ViolationType> oResult = null;
			List<ViolationType> oValueFind;

			System.Linq.Expressions.ParameterExpression oParam1;
			System.Linq.Expressions.ParameterExpression oParam2;


			oParam1 = System.Linq.Expressions.Expression.Parameter(typeof(ViolationType), "f");
			oParam2 = System.Linq.Expressions.Expression.Parameter(typeof(ViolationType), "s");
			oResult = null;

			Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] lCompanyLotID=" + lCompanyLotID);
			
			oValueFind = await Query<ViolationType, string>(
				System.Linq.Expressions.Expression.Lambda<Func<ViolationType, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oParam1, typeof(ViolationType).GetMethod("get_CompanyLotID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lCompanyLotID = lCompanyLotID
							}), "lCompanyLotID"
						)
					)
					, oParam1
				),

				System.Linq.Expressions.Expression.Lambda<Func<ViolationType, string>>(
					System.Linq.Expressions.Expression.Property(
						oParam2, typeof(ViolationType).GetMethod("get_Description")
					), oParam2
				)

				, true
			);

			if (oValueFind != null)
			{
				Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] Found");
				oResult = oValueFind;
			}
			else
			{
				oResult = new List<ViolationType>();
			}

			Logger.Trace("[ViolationDataModel:QueryViolationTypesByLot] oResult.Count=" + oResult.Count);

			return oResult;
		}

		/// <summary>
		/// Builds one summary entry per input item, pairing the item with the count of violations
		/// whose CompanyLotID equals the item's CompanyLotID. Items are processed one after
		/// another, each awaiting its own QueryCount, so the output keeps the input's length and
		/// order. Items with lot IDs 7, 7 and 9 give three entries, and the duplicate 7 is counted
		/// again. An empty list yields an empty result, and a null list throws in the foreach.
		/// </summary>
		public async Task<List<ViolationSummary<T>>> QueryViolationSummary<T>(List<T> oItems) where T: ICompanyLotID
		{
			List<ViolationSummary<T>> oSummary = new List<ViolationSummary<T>>();

			System.Linq.Expressions.Expression<Func<Violation, bool>> oFilter;
			System.Linq.Expressions.ParameterExpression oFilterParam;

			Int32 iReturnValue = 0;


			foreach (T oItem in oItems)
			{
				oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

				// The right-hand side is two property reads: captured.oItem, then its CompanyLotID
				// getter taken from typeof(T). The lot ID is therefore read from the item when the
				// tree is evaluated, not copied when the filter is built. T must expose
				// CompanyLotID as a public property for GetMethod to find get_CompanyLotID;
				// otherwise the lookup returns null and Expression.Property throws.
				oFilter = System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(oFilterParam, typeof(Violation).GetMethod("get_CompanyLotID")),					

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Constant(new
								{
									oItem = oItem
								}), "oItem"
							), typeof(T).GetMethod("get_CompanyLotID")
						)
					)
					, oFilterParam
				);

				iReturnValue = await QueryCount<Violation>(
					oFilter
				);

				// iReturnValue is reassigned on every pass, so each entry holds the count from its
				// own query rather than a running total.
				oSummary.Add(new ViolationSummary<T>()
				{
					Item = oItem,
					ViolationCount = iReturnValue
				});
			}

			return oSummary;
		}

		/// <summary>
		/// Hands the whole list of types for one lot to the base Insert, together with a filter on
		/// CompanyLotID equal to lCompanyLotID. This method does not check that each record's own
		/// CompanyLotID matches lCompanyLotID. A null list returns false without any database call.
		/// </summary>
		public async Task<Boolean> InsertViolationTypes(long lCompanyLotID, List<ViolationType> oViolationTypes)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:InsertViolationTypes]");

			if (oViolationTypes != null)
			{
				oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(ViolationType), "d");

				bSuccess = await Insert<ViolationType>(
					oViolationTypes, System.Linq.Expressions.Expression.Lambda<Func<ViolationType, bool>>(
						System.Linq.Expressions.Expression.Equal(
							System.Linq.Expressions.Expression.Property(
								oFilterParam, typeof(ViolationType).GetMethod("get_CompanyLotID")
							),

							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Constant(new
								{
									lCompanyLotID = lCompanyLotID
								}), "lCompanyLotID"
							)
						)
						, oFilterParam
					)
				);
			}

			Logger.Trace("[ViolationDataModel:InsertViolationTypes] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// Same as InsertViolationTypes for a batch of violations of one lot. A null list returns
		/// false without a call; otherwise the list and a CompanyLotID filter go to the base
		/// Insert, and its result is returned.
		/// </summary>
		public async Task<Boolean> InsertViolations(long lCompanyLotID, List<Violation> oViolations)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:InsertViolations]");

			if (oViolations != null)
			{
				oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

				bSuccess = await Insert<Violation>(
					oViolations, System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
						System.Linq.Expressions.Expression.Equal(
							System.Linq.Expressions.Expression.Property(
								oFilterParam, typeof(Violation).GetMethod("get_CompanyLotID")
							),

							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Constant(new
								{
									lCompanyLotID = lCompanyLotID
								}), "lCompanyLotID"
							)
						)
						, oFilterParam
					)
				);
			}

			Logger.Trace("[ViolationDataModel:InsertViolations] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// Inserts a single violation, choosing the accompanying filter according to the record's
		/// HistoricalOfflineID. A null violation returns false without calling Insert.
		/// </summary>
		public async Task<Boolean> InsertViolation(Violation oViolation)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.Expression<Func<Violation, bool>> oFilter;
			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:InsertViolation]");

			if (oViolation != null)
			{
				oFilter = null;

				// A null or empty HistoricalOfflineID takes the else branch, which matches on
				// ViolationID alone; any other value adds a second condition on OfflineID.
				if (oViolation.HistoricalOfflineID != null && oViolation.HistoricalOfflineID.Length > 0)
				{
					oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

					// The filter is d.ViolationID == v.ViolationID || d.OfflineID ==
					// v.HistoricalOfflineID, built with OrElse so the string test runs only when
					// the ID test is false. For a violation with ViolationID 42 and
					// HistoricalOfflineID "X7", a stored row with ID 42 or OfflineID "X7" matches.
					// Both values are read from oViolation through the captured object when the
					// tree is evaluated.
					oFilter = System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
						System.Linq.Expressions.Expression.OrElse(
							System.Linq.Expressions.Expression.Equal(
								System.Linq.Expressions.Expression.Property(
									oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
								),

								System.Linq.Expressions.Expression.Property(
									System.Linq.Expressions.Expression.Property(
										System.Linq.Expressions.Expression.Constant(new
										{
											oViolation = oViolation
										}), "oViolation"
									), typeof(Violation).GetMethod("get_ViolationID")
								)
							), System.Linq.Expressions.Expression.Equal(
								System.Linq.Expressions.Expression.Property(
									oFilterParam, typeof(Violation).GetMethod("get_OfflineID")
								),

								System.Linq.Expressions.Expression.Property(
									System.Linq.Expressions.Expression.Property(
										System.Linq.Expressions.Expression.Constant(new
										{
											oViolation = oViolation
										}), "oViolation"
									), typeof(Violation).GetMethod("get_HistoricalOfflineID")
								), false
								, typeof(String).GetMethod(
									"op_Equality",
									System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public
									, Type.DefaultBinder
									, new Type[] {
										typeof(String),
										typeof(String)
									},
									null
								)
							)
						)
						, oFilterParam
					);

					Logger.Trace("[ViolationDataModel:InsertViolation] Delete HistoricalOfflineID, if found");
				}
				else
				{
					// Without a historical key, the filter is d.ViolationID == v.ViolationID only.
					oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

					oFilter = System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
						System.Linq.Expressions.Expression.Equal(
							System.Linq.Expressions.Expression.Property(
								oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
							),

							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Property(
									System.Linq.Expressions.Expression.Constant(new
									{
										oViolation = oViolation
									}), "oViolation"
								), typeof(Violation).GetMethod("get_ViolationID")
							)
						)
						, oFilterParam
					);

					Logger.Trace("[ViolationDataModel:InsertViolation] Do not delete HistoricalOfflineID");
				}

				// oFilter is assigned on both branches, so Insert never receives a null filter
				// from this method.
				bSuccess = await Insert<Violation>(
					oViolation, oFilter
				);
			}

			Logger.Trace("[ViolationDataModel:InsertViolation] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// Inserts one violation with a filter that matches stored rows by OfflineID equal to the
		/// violation's own OfflineID, rather than by ViolationID. A null violation returns false
		/// without a call.
		/// </summary>
		public async Task<Boolean> InsertOfflineViolation(Violation oViolation)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:InsertViolation]");

			if (oViolation != null)
			{
				oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

				// OfflineID uses the same op_Equality comparison as QueryViolationByOfflineID; as
				// a C# comparison, a null OfflineID equals only null.
				bSuccess = await Insert<Violation>(
					oViolation, System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
						System.Linq.Expressions.Expression.Equal(
							System.Linq.Expressions.Expression.Property(
								oFilterParam, typeof(Violation).GetMethod("get_OfflineID")
							),

							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Property(
									System.Linq.Expressions.Expression.Constant(new
									{
										oViolation = oViolation
									}), "oViolation"
								), typeof(Violation).GetMethod("get_OfflineID")
							), false
							, typeof(String).GetMethod(
								"op_Equality",
								System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public
								, Type.DefaultBinder
								, new Type[] { 
									typeof(String), 
									typeof(String) 
								},
								null
							)
						)
						, oFilterParam
					)
				);
			}

			Logger.Trace("[ViolationDataModel:InsertViolation] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// Overwrites the stored violation that matches the argument's ViolationID with the
		/// argument's values, field by field. It does this through an Action that the base Update
		/// applies to each matched record. A null argument returns false without any call.
		/// </summary>
		public async Task<Boolean> UpdateViolation(Violation oViolation)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			System.Action<Violation> oAction;

			Logger.Trace("[ViolationDataModel:UpdateViolation]");

			if (oViolation != null)
			{
				oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

				// The Action copies a fixed list of properties. ViolationID,
				// LastApprovedSignatureDateTime, and the TowJobStatusID, TowJobStatusTime,
				// TowJobLotID and TowJobDriverNotes fields set by other methods here are not in
				// the list, so they keep their stored values. A new column must be added to this
				// list to be carried over. Every listed field is copied unconditionally, so nulls
				// in the argument replace stored values.
				oAction = new System.Action<Violation>(delegate(Violation oViolationRecord)
				{
					oViolationRecord.OfflineID = oViolation.OfflineID;
					oViolationRecord.HistoricalOfflineID = oViolation.HistoricalOfflineID;

					oViolationRecord.ViolationTypeID = oViolation.ViolationTypeID;
					oViolationRecord.PatrolJobID = oViolation.PatrolJobID;
					oViolationRecord.CompanyID = oViolation.CompanyID;
					oViolationRecord.CompanyLotID = oViolation.CompanyLotID;
					oViolationRecord.VehicleID = oViolation.VehicleID;
					oViolationRecord.SessionID = oViolation.SessionID;
					oViolationRecord.Username = oViolation.Username;
					oViolationRecord.Space = oViolation.Space;
					oViolationRecord.StatusTime = oViolation.StatusTime;
					oViolationRecord.Category = oViolation.Category;
					oViolationRecord.DriverNotes = oViolation.DriverNotes;
					oViolationRecord.Latitude = oViolation.Latitude;
					oViolationRecord.Longitude = oViolation.Longitude;
					oViolationRecord.GpsTime = oViolation.GpsTime;
					oViolationRecord.VehicleYear = oViolation.VehicleYear;
					oViolationRecord.VehicleColor = oViolation.VehicleColor;
					oViolationRecord.VehicleMake = oViolation.VehicleMake;
					oViolationRecord.VehicleModel = oViolation.VehicleModel;
					oViolationRecord.Vin = oViolation.Vin;
					oViolationRecord.License = oViolation.License;
					oViolationRecord.LicenseState = oViolation.LicenseState;
					oViolationRecord.DisallowmentRuleID = oViolation.DisallowmentRuleID;
					oViolationRecord.Status = oViolation.Status;
					oViolationRecord.WarningTagRequiredFlag = oViolation.WarningTagRequiredFlag;
					oViolationRecord.UserEntryFlag = oViolation.UserEntryFlag;
					oViolationRecord.PreapprovalRequiredFlag = oViolation.PreapprovalRequiredFlag;
					oViolationRecord.AttendanceRequiredFlag = oViolation.AttendanceRequiredFlag;
					oViolationRecord.GracePeriod = oViolation.GracePeriod;
					oViolationRecord.DocumentsAvailableFlag = oViolation.DocumentsAvailableFlag;
					oViolationRecord.WarningTagTime = oViolation.WarningTagTime;
					oViolationRecord.PreapprovalUsername = oViolation.PreapprovalUsername;
					oViolationRecord.PreapprovalTime = oViolation.PreapprovalTime;
					oViolationRecord.LastApprovalNoticeTime = oViolation.LastApprovalNoticeTime;
					oViolationRecord.HistoricalOfflineID = oViolation.HistoricalOfflineID;
					oViolationRecord.CreatedDate = oViolation.CreatedDate;

					oViolationRecord.OpportunityTime = oViolation.OpportunityTime;
					oViolationRecord.OpportunityTimeCalculated = oViolation.OpportunityTimeCalculated;
					oViolationRecord.CancelledTime = oViolation.CancelledTime;

					oViolationRecord.TowJobID = oViolation.TowJobID;
					oViolationRecord.TowJobHostStatusID = oViolation.TowJobHostStatusID;
					oViolationRecord.TowJobHostStatusDescription = oViolation.TowJobHostStatusDescription;
					oViolationRecord.TowJobAssignedDriverNumber = oViolation.TowJobAssignedDriverNumber;
					oViolationRecord.TowJobAssignedDriverName = oViolation.TowJobAssignedDriverName;
					oViolationRecord.TowJobAssignedTruckNumber = oViolation.TowJobAssignedTruckNumber;
					oViolationRecord.IsDeleted = oViolation.IsDeleted;

					oViolationRecord.LotName = oViolation.LotName;
					oViolationRecord.ViolationDescription = oViolation.ViolationDescription;
					oViolationRecord.JobStatus = oViolation.JobStatus;
					oViolationRecord.DriverUsername = oViolation.DriverUsername;
					oViolationRecord.VehicleDescription = oViolation.VehicleDescription;

					oViolationRecord.CaseNumber = oViolation.CaseNumber;
					oViolationRecord.CaseNumberTime = oViolation.CaseNumberTime;
				});

				// The filter reads ViolationID from the same oViolation instance whose fields the
				// Action copies.
				bSuccess = await Update<Violation>(
					System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
						System.Linq.Expressions.Expression.Equal(
							System.Linq.Expressions.Expression.Property(
								oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
							),

							System.Linq.Expressions.Expression.Property(
								System.Linq.Expressions.Expression.Property(
									System.Linq.Expressions.Expression.Constant(new
									{
										oViolation = oViolation
									}), "oViolation"
								), typeof(Violation).GetMethod("get_ViolationID")
							)
						)
						, oFilterParam
					)
					, oAction
				);
			}

			Logger.Trace("[ViolationDataModel:UpdateViolation] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// Unwraps ViolationID and forwards to the ID overload; a null violation returns false.
		/// </summary>
		public async Task<Boolean> UpdateViolationStatus(Violation oViolation, String sNewStatus, DateTime dNewStatusTime, String sDriverNotes)
		{
			Boolean bSuccess = false;

			Logger.Trace("[ViolationDataModel:UpdateViolationStatus:2] ");

			if (oViolation != null)
			{
				bSuccess = await UpdateViolationStatus(
					oViolation.ViolationID,
					sNewStatus, dNewStatusTime, sDriverNotes
				);
			}

			return bSuccess;
		}

		/// <summary>
		/// Sets Status and StatusTime on the violation with the given ID. DriverNotes is set only
		/// when sDriverNotes is not null, so passing null keeps the stored notes, while an empty
		/// string replaces them.
		/// </summary>
		public async Task<Boolean> UpdateViolationStatus(long lViolationID, String sNewStatus, DateTime dNewStatusTime, String sDriverNotes)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			System.Action<Violation> oAction;

			Logger.Trace("[ViolationDataModel:UpdateViolationStatus] lViolationID=" + lViolationID);
			Logger.Trace("[ViolationDataModel:UpdateViolationStatus] sStatus=" + StringUtilities.ForceString(sNewStatus, "NULL!!"));

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

			oAction = new System.Action<Violation>(delegate(Violation oViolationRecord)
			{
				// Status always goes through StringUtilities.ForceString, unlike DriverNotes,
				// which is stored as given.
				oViolationRecord.Status = StringUtilities.ForceString(sNewStatus);
				oViolationRecord.StatusTime = dNewStatusTime;
				if (sDriverNotes != null) oViolationRecord.DriverNotes = sDriverNotes;
			});

			bSuccess = await Update<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
				, oAction
			);

			return bSuccess;
		}

		/// <summary>
		/// Forwards to the ID overload with the other arguments unchanged; a null violation returns
		/// false.
		/// </summary>
		public async Task<Boolean> UpdateViolationTowJobStatus(Violation oViolation, long lNewTowJobStatus, DateTime dNewStatusTime, Int64? lLotID, String sDriverNotes)
		{
			Boolean bSuccess = false;

			Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus:2] ");

			if (oViolation != null)
			{
				bSuccess = await UpdateViolationTowJobStatus(
					oViolation.ViolationID,
					lNewTowJobStatus, dNewStatusTime, lLotID, sDriverNotes
				);
			}

			return bSuccess;
		}

		/// <summary>
		/// Updates the tow-job status fields of one violation found by ViolationID. TowJobStatusID
		/// and TowJobStatusTime are always written. TowJobLotID is written only when lLotID has a
		/// value, and TowJobDriverNotes only when sDriverNotes is not null, so null arguments leave
		/// those stored values as they were.
		/// </summary>
		public async Task<Boolean> UpdateViolationTowJobStatus(long lViolationID, long lNewTowJobStatus, DateTime dNewStatusTime, Int64? lLotID, String sDriverNotes)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			System.Action<Violation> oAction;

			Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lViolationID=" + lViolationID);
			Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lNewTowJobStatus=" + lNewTowJobStatus);

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

			oAction = new System.Action<Violation>(delegate (Violation oViolationRecord)
			{
				oViolationRecord.TowJobStatusID = lNewTowJobStatus;
				
				oViolationRecord.TowJobStatusTime = dNewStatusTime;

				// The null check guards the cast, because casting an Int64? with no value throws
				// InvalidOperationException.
				if (lLotID != null) oViolationRecord.TowJobLotID = (long)lLotID;
				if (sDriverNotes != null) oViolationRecord.TowJobDriverNotes = sDriverNotes;
			});

			bSuccess = await Update<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
				, oAction
			);

			return bSuccess;
		}

		/// <summary>
		/// Forwards to the ID overload with the detail arguments unchanged; a null violation
		/// returns false.
		/// </summary>
		public async Task<Boolean> UpdateViolationDetail(Violation oViolation, String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sVIN, String sLicensePlate, String sLicenseState, String sCaseNumber)
		{
			Boolean bSuccess = false;

			Logger.Trace("[ViolationDataModel:UpdateViolationDetail:2] ");

			if (oViolation != null)
			{
				bSuccess = await UpdateViolationDetail(
					oViolation.ViolationID, 
					sVehicleYear, sVehicleColor, sVehicleMake, sVehicleModel, sVIN, sLicensePlate, sLicenseState, sCaseNumber
				);
			}

			return bSuccess;
		}

		/// <summary>
		/// Replaces the vehicle, licence and case fields of one violation found by ViolationID.
		/// Every field is assigned without a null check, so a null argument stores null, unlike the
		/// optional notes and lot arguments of the status and tow-job updates.
		/// </summary>
		public async Task<Boolean> UpdateViolationDetail(long lViolationID, String sVehicleYear, String sVehicleColor, String sVehicleMake, String sVehicleModel, String sVIN, String sLicensePlate, String sLicenseState, String sCaseNumber)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			System.Action<Violation> oAction;

			Logger.Trace("[ViolationDataModel:UpdateViolationTowJobStatus] lViolationID=" + lViolationID);

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

			oAction = new System.Action<Violation>(delegate (Violation oViolationRecord)
			{
				oViolationRecord.VehicleYear = sVehicleYear;
				oViolationRecord.VehicleColor = sVehicleColor;
				oViolationRecord.VehicleMake = sVehicleMake;
				oViolationRecord.VehicleModel = sVehicleModel;
				// GenerateVehicleDescription runs after year, color, make and model are assigned
				// but before VIN, plate and state. It therefore sees the new values of the first
				// four fields and the stored values of the rest, and moving this line changes
				// which values it can read.
				oViolationRecord.VehicleDescription = oViolationRecord.GenerateVehicleDescription();
				oViolationRecord.Vin = sVIN;
				oViolationRecord.License = sLicensePlate;
				oViolationRecord.LicenseState = sLicenseState;
				oViolationRecord.CaseNumber = sCaseNumber;
			});

			bSuccess = await Update<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
				, oAction
			);

			return bSuccess;
		}

		/// <summary>
		/// Hands a ViolationID filter to the base class's generic UpdateLastAlertDateTime and
		/// returns its result. No Action is built here, so which column changes, and to what value,
		/// is decided in that helper.
		/// </summary>
		public async Task<Boolean> UpdateLastAlertDateTime(long lViolationID)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:UpdateLastAlertDateTime] lViolationID=" + lViolationID);

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

			bSuccess = await UpdateLastAlertDateTime<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
			);

			return bSuccess;
		}


		/// <summary>
		/// Stamps LastApprovedSignatureDateTime on the violation with the given ID through the base
		/// Update and returns its result.
		/// </summary>
		public async Task<Boolean> UpdateLastApprovedSignatureDateTime(long lViolationID)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;
			System.Action<Violation> oAction;

			Logger.Trace("[RangerDataModel:UpdateLastApprovedSignatureDateTime]");

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "m");

			oAction = new System.Action<Violation>(delegate (Violation oRecord)
			{
				// DateTime.Now is read inside the Action, so the stamp is local time taken when
				// the base Update runs it for a record, not when this method was called. If
				// several rows match, each one reads the clock separately.
				oRecord.LastApprovedSignatureDateTime = System.DateTime.Now;
			});

			bSuccess = await Update<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
				, oAction
				);

			Logger.Trace("[RangerDataModel:UpdateLastApprovedSignatureDateTime] bSuccess=" + bSuccess);

			return bSuccess;
		}


		/// <summary>
		/// Passes a filter on CompanyLotID equal to the argument to the base Delete and returns its
		/// result; the call is made even for a lot that has no types.
		/// </summary>
		public async Task<Boolean> DeleteViolationTypes(long lCompanyLotID)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			Logger.Trace("[ViolationDataModel:DeleteViolationTypes]");

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(ViolationType), "d");

			bSuccess = await Delete<ViolationType>(
				System.Linq.Expressions.Expression.Lambda<Func<ViolationType, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(ViolationType).GetMethod("get_CompanyLotID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lCompanyLotID = lCompanyLotID
							}), "lCompanyLotID"
						)
					)
					, oFilterParam
				)
			);

			Logger.Trace("[ViolationDataModel:DeleteViolationTypes] bSuccess=" + bSuccess);

			return bSuccess;
		}

		/// <summary>
		/// A null violation returns false; otherwise the ViolationID overload does the work.
		/// </summary>
		public async Task<Boolean> DeleteViolation(Violation oViolation)
		{
			Boolean bSuccess = false;


			if (oViolation != null)
			{
				bSuccess = await DeleteViolation(
					oViolation.ViolationID
				);
			}

			return bSuccess;
		}

		/// <summary>
		/// Passes a ViolationID filter to the base Delete and returns its result; there is no
		/// existence check beforehand.
		/// </summary>
		public async Task<Boolean> DeleteViolation(long lViolationID)
		{
			Boolean bSuccess = false;

			System.Linq.Expressions.ParameterExpression oFilterParam;

			oFilterParam = System.Linq.Expressions.Expression.Parameter(typeof(Violation), "d");

			bSuccess = await Delete<Violation>(
				System.Linq.Expressions.Expression.Lambda<Func<Violation, bool>>(
					System.Linq.Expressions.Expression.Equal(
						System.Linq.Expressions.Expression.Property(
							oFilterParam, typeof(Violation).GetMethod("get_ViolationID")
						),

						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(new
							{
								lViolationID = lViolationID
							}), "lViolationID"
						)
					)
					, oFilterParam
				)
			);

			return bSuccess;
		}
	}
}
