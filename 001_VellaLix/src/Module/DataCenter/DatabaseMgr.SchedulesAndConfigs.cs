/*
 * Keeps the client's local Access database through OLE DB and ADOX, plus one SQLite lookup. Public
 * methods wrap private `_priv`/`_Priv` workers in `mHandler.postAction` (fire and forget) or
 * `mHandler.sendAction`. Getters use `sendAction` and read a captured local after it returns.
 * Schedules are stored with their numeric fields as text and listed by a year-and-week key.
 * Customer config, auto-redial settings and server route are each one JSON string in a one-column
 * table. Schedule and auto-redial writes call `BackDB` after success. On failure they call
 * `RestoreDB` and retry once, then call `ReInit` if the retry also fails.
 */
using System;
using System.Collections.Generic;
using VellaLix.Utils.Common;
using System.IO;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.OleDb;
using ADOX;
using ADODB;
using VellaLix.Service.Types;

namespace VellaLix.Module.DataCenter
{
	internal partial class DatabaseMgr : IDatabaseMgr
	{
		/// <summary>
		/// Queued with `postAction`, so this returns before the row is deleted. The outcome is only
		/// written to the log and never reported to the caller.
		/// </summary>
		public void deleteCallRecordInfo (string recordID)
		{
			mHandler.postAction (() => {
				deleteCallRecordInfo_priv (recordID);
			});
		}

		/// <summary>
		/// A null `recordID` is bound as an empty string. That matches no row, so the "failure"
		/// branch below logs it.
		/// </summary>
		private void deleteCallRecordInfo_priv (string recordID)
		{
			OleDbConnection conn = null;
			try {
				string table = callHistoryTableName;
				string sql = "delete from " + table + " where ID=@id";

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				command.Parameters.AddWithValue ("@id", recordID ?? string.Empty);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				// Zero affected rows, for example an unknown ID, is treated as a failure but only
				// logged.
				if (result <= 0) {
					log.Error ("delete CallRecordInfo(" + recordID + ") failure");
				}
			} catch (Exception e) {
				log.Error("delete CallRecordInfo exception: " + e);
			}

			// This sits after the catch so it runs on both success and failure paths. `conn` stays
			// null only if the connection could not be constructed.
			if (conn != null) {
				conn.Close ();
			}
		}

		public void clearCallRecordInfoByUser (string userID)
		{
			mHandler.postAction (() => {
				clearCallRecordInfoByUser_priv (userID);
			});
		}

		private void clearCallRecordInfoByUser_priv (string userID)
		{
			OleDbConnection conn = null;
			try {
				string table = callHistoryTableName;
				// Uses the Access `delete *` form and removes every call-history row owned by
				// `userID`. A user with no rows yields 0 and logs a failure.
				string sql = "delete * from " + table + " where userID=@userID";

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				command.Parameters.AddWithValue ("@userID", userID ?? string.Empty);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error("clear user(" + userID + ") callRecordInfo failure");
				}
			} catch (Exception e) {
				log.Error("clear user(" + userID + ") callRecordInfo exception: " + e);
			}

			if (conn != null) {
				conn.Close ();
			}
		}

		/// <summary>
		/// `waitDone` selects `sendAction`, the same call the getters here rely on when they read a
		/// result right after it. Otherwise the clear is queued with `postAction`.
		/// </summary>
		public void clearAllCallRecordInfo(bool waitDone = false)
		{
			if (waitDone) {
				mHandler.sendAction (() => {
					clearAllCallRecordInfo_priv();
				});
			} else {
				mHandler.postAction (() => {
					clearAllCallRecordInfo_priv ();
				});
			}
		}

		private void clearAllCallRecordInfo_priv()
		{
			OleDbConnection conn = null;
			try {
				string table = callHistoryTableName;
				// No where clause, so this empties the whole table. An already empty table returns
				// 0 and is logged as a failure.
				string sql = "delete * from " + table;

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error("clear user callRecordInfo failure");
				}
			} catch (Exception e) {
				log.Error("clear user callRecordInfo exception: " + e);
			}

			if (conn != null) {
				conn.Close ();
			}
		}

		/// <summary>
		/// `bRet` is captured by the lambda and read once `sendAction` returns, so the answer
		/// depends on the action having run by then.
		/// </summary>
		public bool hasScheduleById(string id)
		{
			bool bRet = false;
			mHandler.sendAction (() => {
				bRet = hasScheduleById_Priv(id);
			});
			return bRet;
		}

		/// <summary>
		/// Returns false both when the ID is absent and when the lookup fails, because
		/// `IsEntryExisting` catches its own errors and returns false.
		/// </summary>
		private bool hasScheduleById_Priv(string id)
		{
			try {
				string table = scheduleInfoTableName;

				if (IsEntryExisting (table, "ID", id)) {
					return true;
				}
			} catch (Exception e) {
				log.Warn("hasScheduleById, id: " + id + ", e: " + e);
			}

			return false;
		}

		/// <summary>
		/// Nothing is returned here. The list reaches the UI through
		/// `mCallbacks.onDBScheduleInfoListResult`, called from the worker.
		/// </summary>
		public void getScheduleInfoList (string yearWeek)
		{
			mHandler.postAction (() => {
				getScheduleInfoList_priv (yearWeek);
			});
		}

		/// <summary>
		/// Turns milliseconds since the epoch into the year digits followed by the week number,
		/// with no padding. A time in week 5 gives the year then "5"; week 15 gives the year then
		/// "15". Returns an empty string if the conversion throws.
		/// </summary>
		private string GetYearWeek(double time)
		{
			string yearWeek = string.Empty;
			try {
				DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime localTime = startTime.AddMilliseconds(time).ToLocalTime(); // 当地时区

				System.Globalization.GregorianCalendar calendar = new System.Globalization.GregorianCalendar();
				// With `FirstDay` and Sunday, week 1 runs from the first day of the year up to the
				// first Sunday. If the year starts on a Thursday, Thursday to Saturday are week 1
				// and that Sunday starts week 2.
				int weekIndex = calendar.GetWeekOfYear(localTime,System.Globalization.CalendarWeekRule.FirstDay,DayOfWeek.Sunday);

				yearWeek = localTime.Year.ToString() + weekIndex.ToString();
			} catch (Exception e) {
				log.Warn("exception: e: " + e + ",time: " + time);
			}
			return yearWeek;
		}

		/// <summary>
		/// Loads schedule rows for one `yearWeek` key, or all rows when the key is empty.
		/// `report2UI` controls the callback. `isRestoreOp` marks the single retry made after a
		/// database restore.
		/// </summary>
		private List<DBScheduleInfo> getScheduleInfoList_priv (string yearWeek, bool report2UI = true, bool isRestoreOp = false)
		{
			OleDbConnection conn = null;
			List<DBScheduleInfo> scheduleInfoList = new List <DBScheduleInfo> ();

			try {
				string sql = "select * from " + scheduleInfoTableName;

				// An empty key selects the whole table with no ordering. A null key throws inside
				// this try and takes the restore path below.
				if (yearWeek.Length > 0) {
					sql += " where yearWeek=@yearWeek order by startTime";
				}

				conn = new OleDbConnection (connectionString);
				OleDbDataAdapter adapter = new OleDbDataAdapter (sql, conn);
				if (yearWeek.Length > 0) {
					adapter.SelectCommand.Parameters.AddWithValue ("@yearWeek", yearWeek);
				}
				DataSet ds = new DataSet ();
				adapter.Fill (ds, scheduleInfoTableName);
				conn.Close ();

				foreach (DataRow row in ds.Tables[scheduleInfoTableName].Rows) {
					// Each row has its own try, so a row with a DBNull or unparsable value is
					// logged and skipped while the other rows are still returned.
					try {
						DBScheduleInfo scheduleInfo = new DBScheduleInfo ();
						scheduleInfo.id = (string)row ["ID"];
						// Times and owner are stored as decimal text by `updatScheduleInfo_priv`,
						// so they are read back with `long.Parse`.
						scheduleInfo.startTime = long.Parse((string)row ["startTime"]);
						scheduleInfo.endTime = long.Parse((string)row ["endTime"]);
						scheduleInfo.title = (string)row ["title"];
						scheduleInfo.address = (string)row ["address"];
						scheduleInfo.details = (string)row ["details"];
						scheduleInfo.owner = long.Parse((string)row ["owner"]);
						scheduleInfo.ownerName = (string)row ["ownerName"];
						scheduleInfo.ownerAvatar = (string)row ["ownerAvatar"];
						scheduleInfo.autoInvite = (int)row ["autoInvite"];
						scheduleInfo.conferenceNumber = (string)row ["conferenceNumber"];
						scheduleInfo.createTime = long.Parse((string)row ["createTime"]);
						scheduleInfo.week = (int)row ["week"];
						scheduleInfo.password = (string)row ["password"];
						scheduleInfo.participants = (string)row ["participants"];
						scheduleInfo.beginDay = (string)row ["beginDay"];
						scheduleInfo.endDay = (string)row ["endDay"];
						scheduleInfo.yearWeek = (string)row ["yearWeek"];
						scheduleInfo.dayOfWeek = (int)row ["dayOfWeek"];

						// Tables without these columns keep the `DBScheduleInfo` defaults.
						// `meetingType` stands in for all three period fields, and `liveUrl`
						// stands in for `type` as well.
						if (row.Table.Columns.Contains ("meetingType")) {
							scheduleInfo.meetingType = (int)row ["meetingType"];
							scheduleInfo.periodDetail = (string)row ["periodDetail"];
							scheduleInfo.periodIndex = (int)row ["periodIndex"];
						}

						if (row.Table.Columns.Contains ("liveUrl")) {
							scheduleInfo.type = (int)row ["type"];
							scheduleInfo.liveUrl = (string)row ["liveUrl"];
						}

						scheduleInfoList.Add (scheduleInfo);
					} catch (Exception e) {
						log.Error("fill ScheduleInfo error: " + e);
					}
				}
			} catch (Exception e) {
				log.Error("error: " + e);

				// First failure restores the database and retries once. The retry's list and its
				// single callback are returned directly, so this call does not report again. A
				// failing retry calls `ReInit` and then reports whatever was collected, possibly
				// nothing.
				if (!isRestoreOp) {
					RestoreDB ();
					return getScheduleInfoList_priv (yearWeek, report2UI, true);
				} else {
					ReInit ();
				}
			}

			if (report2UI) {
				mCallbacks.onDBScheduleInfoListResult (scheduleInfoList);
			}

			if (conn != null) {
				conn.Close ();
			}

			return scheduleInfoList;
		}

		/// <summary>
		/// Queued insert-or-update keyed by `scheduleInfo.id`. The caller learns nothing of the
		/// outcome.
		/// </summary>
		public void updateScheduleInfo (DBScheduleInfo scheduleInfo)
		{
			mHandler.postAction (() => {
				updatScheduleInfo_priv (scheduleInfo);
			});
		}

		/// <summary>
		/// Upserts one schedule row with all 24 columns. On success it backs up the database; on
		/// error it restores and retries once with `isRestoreOp` true, and a second error calls
		/// `ReInit`.
		/// </summary>
		private void updatScheduleInfo_priv (DBScheduleInfo scheduleInfo, bool isRestoreOp = false)
		{
			OleDbConnection conn = null;
			try {
				string table = scheduleInfoTableName;
				string sql = "";

				string key = scheduleInfo.id;
				// Update versus insert depends on this lookup. Because the lookup returns false on
				// error, a failed lookup leads to an insert attempt.
				bool isUpdate = IsEntryExisting (table, "ID", scheduleInfo.id);
				if (isUpdate) {
					sql = "update " + table + " set [startTime]=@startTime,[endTime]=@endTime,[title]=@title,[address]=@address,[details]=@details,[owner]=@owner,[ownerName]=@ownerName,[ownerAvatar]=@ownerAvatar,[autoInvite]=@autoInvite,[conferenceNumber]=@conferenceNumber,[createTime]=@createTime,[week]=@week,[password]=@password,[participants]=@participants,[beginDay]=@beginDay,[endDay]=@endDay,[yearWeek]=@yearWeek,[dayOfWeek]=@dayOfWeek,[meetingType]=@meetingType,[periodDetail]=@periodDetail,[periodIndex]=@periodIndex,[type]=@type,[liveUrl]=@liveUrl where ID=@key";
				} else {
					sql = "insert into " + table + " ([ID],[startTime],[endTime],[title],[address],[details],[owner],[ownerName],[ownerAvatar],[autoInvite],[conferenceNumber],[createTime],[week],[password],[participants],[beginDay],[endDay],[yearWeek],[dayOfWeek],[meetingType],[periodDetail],[periodIndex],[type],[liveUrl]) values (@key,@startTime,@endTime,@title,@address,@details,@owner,@ownerName,@ownerAvatar,@autoInvite,@conferenceNumber,@createTime,@week,@password,@participants,@beginDay,@endDay,@yearWeek,@dayOfWeek,@meetingType,@periodDetail,@periodIndex,@type,@liveUrl)";
				}

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				// OLE DB binds parameters by position, so the key goes where its placeholder stands.
				if (!isUpdate) {
					command.Parameters.AddWithValue ("@key", key);
				}
				// Long values are written as text, matching the `long.Parse` reads in
				// `getScheduleInfoList_priv`.
				command.Parameters.AddWithValue ("@startTime", scheduleInfo.startTime.ToString());
				command.Parameters.AddWithValue ("@endTime", scheduleInfo.endTime.ToString());
				command.Parameters.AddWithValue ("@title", scheduleInfo.title);
				command.Parameters.AddWithValue ("@address", scheduleInfo.address);
				command.Parameters.AddWithValue ("@details", scheduleInfo.details);
				command.Parameters.AddWithValue ("@owner", scheduleInfo.owner.ToString());
				command.Parameters.AddWithValue ("@ownerName", scheduleInfo.ownerName);
				command.Parameters.AddWithValue ("@ownerAvatar", scheduleInfo.ownerAvatar);
				command.Parameters.AddWithValue ("@autoInvite", scheduleInfo.autoInvite);
				command.Parameters.AddWithValue ("@conferenceNumber", scheduleInfo.conferenceNumber);
				command.Parameters.AddWithValue ("@createTime", scheduleInfo.createTime.ToString());
				command.Parameters.AddWithValue ("@week", scheduleInfo.week);
				command.Parameters.AddWithValue ("@password", scheduleInfo.password);
				command.Parameters.AddWithValue ("@participants", scheduleInfo.participants);
				command.Parameters.AddWithValue ("@beginDay", scheduleInfo.beginDay);
				command.Parameters.AddWithValue ("@endDay", scheduleInfo.endDay);
				command.Parameters.AddWithValue ("@yearWeek", scheduleInfo.yearWeek);
				command.Parameters.AddWithValue ("@dayOfWeek", scheduleInfo.dayOfWeek);
				command.Parameters.AddWithValue ("@meetingType", scheduleInfo.meetingType);
				command.Parameters.AddWithValue ("@periodDetail", scheduleInfo.periodDetail);
				command.Parameters.AddWithValue ("@periodIndex", scheduleInfo.periodIndex);
				command.Parameters.AddWithValue ("@type", scheduleInfo.type);
				command.Parameters.AddWithValue ("@liveUrl", scheduleInfo.liveUrl);
				// In the update statement the key placeholder comes last, so its value is added
				// after all the column values.
				if (isUpdate) {
					command.Parameters.AddWithValue ("@key", key);
				}

				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error("add/update ScheduleInfo(" + key + ") failure");
				}
				conn.Close ();

				// The backup runs only after the write succeeds. A failed write reaches the catch
				// first and never triggers a backup.
				BackDB ();
			} catch (Exception e) {
				if (conn != null)
					conn.Close ();
				log.Error("update ScheduleInfo exception: " + e);

				// Only the first failure restores and retries. The retried call passes
				// `isRestoreOp` true, so a second failure ends in `ReInit` instead of looping.
				if (!isRestoreOp) {
					RestoreDB ();
					updatScheduleInfo_priv (scheduleInfo, true);
				} else {
					ReInit ();
				}
			}
		}

		public void deleteScheduleInfo (string id)
		{
			mHandler.postAction (() => {
				deleteScheduleInfo_priv (id);
			});
		}

		/// <summary>
		/// Unlike the schedule upsert, this delete takes no backup and makes no restore attempt.
		/// Errors and missing IDs are only logged.
		/// </summary>
		private void deleteScheduleInfo_priv (string id)
		{
			OleDbConnection conn = null;
			try {
				string table = scheduleInfoTableName;
				string sql = "delete from " + table + " where ID=@id";

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				command.Parameters.AddWithValue ("@id", id ?? string.Empty);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error("delete ScheduleInfo(" + id + ") failure");
				}
			} catch (Exception e) {
				log.Error("delete ScheduleInfo exception: " + e);
			}

			if (conn != null) {
				conn.Close ();
			}
		}

		/// <summary>
		/// Lists user tables through the OLE DB schema and compares names. Any error is logged and
		/// reported as "not existing", which leads callers to try creating the table.
		/// </summary>
		private bool IsTableExisting (string table)
		{
			OleDbConnection conn = null;
			
			try {
				conn = new OleDbConnection (connectionString);
				conn.Open ();
				// The fourth restriction is `TABLE_TYPE`, so only ordinary tables are listed and
				// views or system tables are left out.
				DataTable schemaTable = conn.GetOleDbSchemaTable (OleDbSchemaGuid.Tables, new object[] {
                null,
                null,
                null,
                "TABLE"
				});

				for (int i = 0; i < schemaTable.Rows.Count; i++) {
					string tableName = schemaTable.Rows [i] ["TABLE_NAME"].ToString ();
					// The comparison is case-sensitive, so a table whose name differs only in case
					// counts as missing.
					if (tableName == table) {
						conn.Close ();
						return true;
					}
				}
			} catch (Exception e) {
				log.Error("IsTableExiting exception:　" + e);
			}

			if (conn != null) {
				conn.Close ();
			}
			return false;
		}
		
		
		/// <summary>
		/// Reports whether any row has `keyName` equal to `keyValue`. Only the value is a
		/// parameter; `table` and `keyName` are joined into the SQL as given. Errors return false.
		/// </summary>
		private bool IsEntryExisting (string table, string keyName, string keyValue)
		{
			OleDbConnection conn = null;
			
			try {            
				string sql = "select * from " + table + " where " + keyName + "=@keyValue";

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				command.Parameters.AddWithValue ("@keyValue", keyValue ?? string.Empty);
				conn.Open ();
				
				// `ExecuteScalar` yields null only when no row matches. A matching row whose first
				// column is DBNull still counts as found.
				object result = command.ExecuteScalar ();

				if (result != null) {
					conn.Close ();
					return true;
				}           
			} catch (Exception e) {
				log.Error("error: " + e);
			}

			if (conn != null) {
				conn.Close ();
			}
			return false;
		}

		/// <summary>
		/// SQLite counterpart of `IsEntryExisting` using `mSQLiteConnString`, with the same
		/// null-to-empty binding and false-on-error result.
		/// </summary>
		public bool IsEntityExit(string table, string keyName, string keyValue)
		{
			SQLiteConnection conn = null;
			try {
				string sql = "select * from " + table + " where " + keyName + "=@keyValue";

				conn = new SQLiteConnection (mSQLiteConnString);
				// The `using` disposes only the command. The connection is closed separately,
				// either on the found path or after the catch.
				using (SQLiteCommand command = new SQLiteCommand ()) {
					command.Connection = conn;
					conn.Open ();
					command.CommandText = sql;
					command.Parameters.AddWithValue ("@keyValue", keyValue ?? string.Empty);
					object result = command.ExecuteScalar ();
					if (result != null) {
						conn.Close ();
						return true;
					}
				}
			} catch (Exception e) {
				log.Error("error: " + e);
			}


			if (conn != null) {
				conn.Close ();
			}
			return false;
		}


		/// <summary>
		/// Creates the database file if it is absent, then adds the customer-config table if
		/// missing. The table has one text column that is also its primary key. No row is seeded;
		/// `updateCustomerConfig_Priv` inserts one when the table is empty.
		/// </summary>
		private void createCustomerConfigTable ()
		{
			try {

				Catalog catalog = new Catalog ();

				// A failed file creation is only logged. The later `cnn.Open` then throws, and the
				// outer catch logs it.
				if (!File.Exists (mDBFile)) {
					try {
						catalog.Create (connectionString);
					} catch (Exception e) {
						log.Error("create access database failure: " + e);
					}
				}
				//创建表
				if (!IsTableExisting (customerConfigTableName)) {
					// ADOX needs an open ADODB connection as `catalog.ActiveConnection` before
					// `Tables.Append`. The connection is closed once the table is added.
					ADODB.Connection cnn = new ADODB.Connection ();
					cnn.Open (connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
					catalog.ActiveConnection = cnn;
					Table tCustomerConfig = new Table ();
					tCustomerConfig.Name = customerConfigTableName;
					ADOX.Column customerConfigColumns = new ADOX.Column ();
					customerConfigColumns.Name = "customerConfig";
					customerConfigColumns.Type = ADOX.DataTypeEnum.adVarWChar;
					tCustomerConfig.Columns.Append (customerConfigColumns, customerConfigColumns.Type, 0);

					//定义主键
					tCustomerConfig.Keys.Append (
						"FirstTablePrimaryKey",
						KeyTypeEnum.adKeyPrimary,
						customerConfigColumns,
						null,
						null);

					//将表对象添加到表集合
					catalog.Tables.Append (tCustomerConfig);
					cnn.Close ();
				}
			} catch (Exception e) {
				log.Error("create CustomerConfig table failure: ex" + e);
			}
		}

		public void updateCustomerConfig (DBCustomerInfo info)
		{
			mHandler.sendAction (() => {
				updateCustomerConfig_Priv(info);
			});
		}

		/// <summary>
		/// The table is treated as holding a single JSON row. An empty or null stored value
		/// switches to insert; otherwise every row is overwritten. No backup is taken here.
		/// </summary>
		private void updateCustomerConfig_Priv (DBCustomerInfo info, bool isDefault = false)
		{

			OleDbConnection conn = null;
			try {
				if (!IsTableExisting (customerConfigTableName)) {
					createCustomerConfigTable ();
				}

				string infoStr = JsonUtil.toJson (info);
				string sql = "select * from " + customerConfigTableName;

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();

				// An empty table makes `ExecuteScalar` return null. The cast keeps it null, and
				// `IsNullOrEmpty` then selects the insert.
				string value = (string)command.ExecuteScalar ();

				if (string.IsNullOrEmpty (value)) {
					isDefault = true;
				}

				sql = "";
				if (isDefault) {
					sql = "insert into " + customerConfigTableName + " ([customerConfig]) values (@value)";
				} else {
					sql = "update " + customerConfigTableName + " set [customerConfig]=@value";
				}

				// The command reuses the connection already opened for the select above.
				command = new OleDbCommand (sql, conn);
				command.Connection = conn;
				command.Parameters.AddWithValue ("@value", infoStr ?? string.Empty);
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error( "update autoRecall info failure");
				}
			} catch (Exception e) {
				log.Error("update CustomerConfig info failure: " + e);
			}
			if (conn != null) {
				conn.Close ();
			}
		}

		public string getCustomerConfig ()
		{
			string config = string.Empty;
			mHandler.sendAction (() => {
				config = getCustomerConfig_Priv();
			});
			return config;
		}

		/// <summary>
		/// Returns the first column of the first row. An empty table gives null, while an error
		/// leaves the initial empty string.
		/// </summary>
		private string getCustomerConfig_Priv ()
		{
			OleDbConnection conn = null;
			string value = string.Empty;
			try {

				string sql = "select * from " + customerConfigTableName;

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();

				value = (string)command.ExecuteScalar ();

			} catch (Exception e) {
				log.Error("error: " + e);
			}

			if (conn != null) {
				conn.Close ();
			}
			return value;
		}

		/// <summary>
		/// Same creation steps as the customer-config table; the key column is text, as Access takes
		/// no memo column as a key. A default row is seeded right after the table is appended.
		/// </summary>
		private void createAutoRecallTable ()
		{
			try {

				Catalog catalog = new Catalog ();

				if (!File.Exists (mDBFile)) {
					try {
						catalog.Create (connectionString);
					} catch (Exception e) {
						log.Error("create access database failure: " + e);
					}
				}
				//创建表
				if (!IsTableExisting (autoReCallTableName)) {
					ADODB.Connection cnn = new ADODB.Connection ();
					cnn.Open (connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
					catalog.ActiveConnection = cnn;
					Table tAutoRecall = new Table ();
					tAutoRecall.Name = autoReCallTableName;
					ADOX.Column autoRecallColumns = new ADOX.Column ();
					autoRecallColumns.Name = "autoRecall";
					autoRecallColumns.Type = ADOX.DataTypeEnum.adVarWChar;
					tAutoRecall.Columns.Append (autoRecallColumns, autoRecallColumns.Type, 0);

					//定义主键
					tAutoRecall.Keys.Append (
						"FirstTablePrimaryKey",
						KeyTypeEnum.adKeyPrimary,
						autoRecallColumns,
						null,
						null);

					//将表对象添加到表集合
					try {
						catalog.Tables.Append (tAutoRecall);
					} finally {
						cnn.Close ();
					}

					// The table exists by now, so the nested `updateAutoRecallInfo_Priv` skips
					// creation and inserts the default JSON.
					DBAutoRecallInfo info = new DBAutoRecallInfo ();
					updateAutoRecallInfo_Priv (info, true);
				}
			} catch (Exception e) {
				log.Error("create autoRecall table failure: ex" + e);
			}
		}

		public void updateAutoRecallInfo (DBAutoRecallInfo info,  bool isDefault = false)
		{
			mHandler.sendAction (() => {
				updateAutoRecallInfo_Priv(info, isDefault);
			});
		}

		/// <summary>
		/// Checks for a table by walking the ADOX catalog instead of the OLE DB schema. There is no
		/// try here, so COM errors reach the caller.
		/// </summary>
		private bool IsTableExistingV2(string tablename)
		{
		   Catalog cat = new Catalog ();
		   ADODB.Connection cnn = new ADODB.Connection ();
		    cnn.Open (connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
		    cat.ActiveConnection = cnn;

		   foreach (ADOX.Table table in cat.Tables)
		   {
		     if (table.Name == tablename)
		     {
		        cnn.Close();
		        return true;
		     }
		   }
		   cnn.Close();
		   return false;
		}

		/// <summary>
		/// Upserts the single auto-redial JSON row. A missing table is created first, and creation
		/// seeds a default row, so the select below then finds a value and updates it unless
		/// `isDefault` was passed.
		/// </summary>
		private void updateAutoRecallInfo_Priv (DBAutoRecallInfo info, bool isDefault = false, bool isRestoreOp = false)
		{
			OleDbConnection conn = null;
			try {
				if(!IsTableExisting(autoReCallTableName))
				{
					createAutoRecallTable();
				}

				string infoStr = JsonUtil.toJson (info);
				string sql = "select * from " + autoReCallTableName;

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();

				string value = (string)command.ExecuteScalar ();

				// A value forced true here also goes to the retry below. Whether that retry ends
				// in `ReInit` therefore depends on it.
				if (string.IsNullOrEmpty (value)) {
					isDefault = true;
				}

				sql = "";
				if (isDefault) {
					sql = "insert into " + autoReCallTableName + " ([autoRecall]) values (@value)";
				} else {
					sql = "update " + autoReCallTableName + " set [autoRecall]=@value";
				}

				command = new OleDbCommand (sql, conn);
				command.Connection = conn;
				command.Parameters.AddWithValue ("@value", infoStr ?? string.Empty);
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error( "update autoRecall info failure");
				}
				conn.Close ();

				BackDB ();
			} catch (Exception e) {
				if (conn != null)
					conn.Close ();
				log.Error("update autoRecall info failure: " + e);

				// First failure restores and retries once. After the retry also fails, `ReInit`
				// runs only when `isDefault` is true; otherwise the error is just logged.
				if (!isRestoreOp) {
					RestoreDB ();
					updateAutoRecallInfo_Priv (info, isDefault, true);
				} else {
					if(isDefault)
					{
						ReInit ();
					}
				}
			}
		}

		public DBAutoRecallInfo getAutoRecallInfo ()
		{
			DBAutoRecallInfo autoRecallInfo = null;
			mHandler.sendAction (() => {
				autoRecallInfo = getAutoRecallInfo_Priv();
			});
			return autoRecallInfo;
		}

		/// <summary>
		/// Reads the stored JSON with one restore-and-retry. After a second failure it calls
		/// `ReInit` and falls back to defaults.
		/// </summary>
		private DBAutoRecallInfo getAutoRecallInfo_Priv (bool isRestoreOp = false)
		{
			string value = string.Empty;
			OleDbConnection conn = null;
			try {

				string sql = "select * from " + autoReCallTableName;

				conn = new OleDbConnection (connectionString);
				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();

				value = (string)command.ExecuteScalar ();

				conn.Close ();
			} catch (Exception e) {
				if (conn != null) {
					conn.Close ();
				}
				log.Error("error: " + e);

				if (!isRestoreOp) {
					RestoreDB ();
					return getAutoRecallInfo_Priv (true);
				} else {
					ReInit ();
				}
			}

			// Null, empty or unparsable text yields a new `DBAutoRecallInfo`, so callers get
			// defaults instead of an error.
			if (value != null && value.Length > 0) {
				try {
					return (DBAutoRecallInfo)JsonUtil.toObject (value, typeof(DBAutoRecallInfo));
				} catch (Exception e) {
					log.Error("error: " + e);
				}
			} 

			return new DBAutoRecallInfo ();

		}

		/// <summary>
		/// Creates the database file and the one-column server-route table if missing. It then
		/// seeds a default route row through `updateServerRouteInfo_Priv` with `isDefault` true.
		/// </summary>
		private void createServerRouteTable ()
		{
			try {

				Catalog catalog = new Catalog ();

				if (!File.Exists (mDBFile)) {
					try {
						catalog.Create (connectionString);
					} catch (Exception e) {
						log.Error("create access database failure: " + e);
					}
				}
				//创建表
				if (!IsTableExisting (serverRouteTableName)) {
					ADODB.Connection cnn = new ADODB.Connection ();
					cnn.Open (connectionString, null, null, (int)ADODB.ConnectOptionEnum.adConnectUnspecified);
					catalog.ActiveConnection = cnn;
					Table tServerRoute = new Table ();
					tServerRoute.Name = serverRouteTableName;
					ADOX.Column serverRouteColumns = new ADOX.Column ();
					serverRouteColumns.Name = "serverRoute";
					serverRouteColumns.Type = ADOX.DataTypeEnum.adVarWChar;
					tServerRoute.Columns.Append (serverRouteColumns, serverRouteColumns.Type, 0);

					//定义主键
					tServerRoute.Keys.Append (
						"FirstTablePrimaryKey",
						KeyTypeEnum.adKeyPrimary,
						serverRouteColumns,
						null,
						null);

					//将表对象添加到表集合
					catalog.Tables.Append (tServerRoute);
					cnn.Close ();

					DBServerRouteConfig info = new DBServerRouteConfig ();
					updateServerRouteInfo_Priv (info, true);
				}
			} catch (Exception e) {
				log.Error("create serverRoute table failure: ex" + e);
			}
		}

		public void updateServerRouteInfo (DBServerRouteConfig info,  bool isDefault = false)
		{
			mHandler.sendAction (() => {
				updateServerRouteInfo_Priv(info, isDefault);
			});
		}

		/// <summary>
		/// The caller's `isDefault` alone decides insert versus update. Nothing here checks the
		/// table, reads the current value, backs up or restores; errors are only logged.
		/// </summary>
		private void updateServerRouteInfo_Priv (DBServerRouteConfig info, bool isDefault = false)
		{
			OleDbConnection conn = null;
			try {
				string infoStr = JsonUtil.toJson (info);

				string sql = "";
				if (isDefault) {
					sql = "insert into " + serverRouteTableName + " ([serverRoute]) values (@value)";
				} else {
					// An update with no rows affects 0 rows and logs a failure. After
					// `deleteServerRouteInfo`, a route can only be stored again with `isDefault`
					// true.
					sql = "update " + serverRouteTableName + " set [serverRoute]=@value";
				}

				conn = new OleDbConnection (connectionString);

				OleDbCommand command = new OleDbCommand (sql, conn);
				command.Parameters.AddWithValue ("@value", infoStr ?? string.Empty);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error( "update serverRoute info failure");
				}
			} catch (Exception e) {
				
				log.Error("update serverRoute info failure: " + e);
			}
			if (conn != null) {
				conn.Close ();
			}
		}

		public void deleteServerRouteInfo ()
		{	
			mHandler.sendAction (() => {
				deleteServerRouteInfo_Priv();
			});
		}

		/// <summary>
		/// Removes every server-route row. On an empty table the result is 0 and a failure is
		/// logged.
		/// </summary>
		private void deleteServerRouteInfo_Priv()
		{
			OleDbConnection conn = null;
			try {
				string sql = "delete from " + serverRouteTableName;

				conn = new OleDbConnection (connectionString);

				OleDbCommand command = new OleDbCommand (sql, conn);
				conn.Open ();
				int result = command.ExecuteNonQuery ();
				if (result <= 0) {
					log.Error("delete serverRoute info failure");
				}
			} catch (Exception e) {
				log.Error("delete serverRoute info failure: " + e);
			}
			if (conn != null) {
				conn.Close ();
			}
		}

		public DBServerRouteConfig getServerRouteInfo ()
		{
			// `config` stays null unless the action run by `sendAction` assigns it before the
			// return.
			DBServerRouteConfig config = null;
			mHandler.sendAction (() => {
				config = getServerRouteInfo_Priv();
			});
			return config;
		}
	}
}
