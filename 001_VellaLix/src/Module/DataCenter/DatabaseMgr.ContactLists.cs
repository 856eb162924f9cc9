/*
 * Reads the contact directory held in SQLite into flat lists of ContactItemVo: the root
 * department, sub-departments, members, groups, group members and rooms. GetContactMainListDataEx
 * pages through one department over several calls. The page state for each department id lives in
 * shared maps that a call with dId 0 and pageIndex 0 resets, that getDepList, getSoftEndList and
 * getHardEndList advance, and that ClearCurContactPageResource rolls back. Every query opens and
 * disposes its own connection, and failures are logged, so callers get whatever rows were read
 * before the error. The file can also drop and recreate the contact tables, and it can create a
 * one-column config table through ADOX and ADODB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Data;
using VellaLix.Service.RestAPI.Contact;
using VellaLix.Service.Types;
using log4net;

namespace VellaLix.Module.DataCenter
{
    partial class DatabaseMgr:IDatabaseMgr
    {
        /// <summary>
        /// Returns all paging state to its starting point. The root item will be emitted again,
        /// mRootId is forgotten until addRootDepartment runs, and every department starts again
        /// from page 0 with no "previous" marker.
        /// </summary>
        private void initContactPageIndex()
        {
            mRootEntLoaded = false;
            mRootId = "";
            mDepPageIndexMap.Clear();
            mSoftEndPageIndexMap.Clear();
            mHardEndPageIndexMap.Clear();
            mPrevDepPageIndexMap.Clear();
            mPrevHardEndPageIndexMap.Clear();
            mPrevSoftEndPageIndexMap.Clear();
            mDepAddedList.Clear();
            mSoftEndAddedList.Clear();
            mHardEndAddedList.Clear();
        }

        /// <summary>
        /// Appends one ITEM_TYPE_ROOT_DEP item for each department row whose pid is '0' and records
        /// that row's id in mRootId. If several rows match, the last one read sets mRootId. If none
        /// match, mRootId stays as it was and nothing is appended.
        /// </summary>
        private void addRootDepartment(List<ContactItemVo> list)
        {
            string sql = string.Format("SELECT * FROM {0} A WHERE A.pid='0'", contactDepartmentTableName);
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            // This tests whether the result table has an id column, not whether
                            // this row has a value. When the column exists, every row passes.
                            if (row.Table.Columns.Contains("id"))
                            {
                                mRootId = (string)row["id"];
                                list.Add(
                                    new ContactItemVo()
                                    {
                                        Type = ContactItemVo.ContactItemType.ITEM_TYPE_ROOT_DEP,
                                        Name = (string)row["name"]
                                    }
                                );
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failed cast on a null name or id lands here. Items already appended remain in
                // the caller's list.
                log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Undoes the most recent recording for each of the three categories. It pops the last id
        /// from each added list and deletes that id's whole entry from the matching page-index map.
        /// The next GetContactMainListDataEx call for that department then finds no entry and
        /// starts it again at page 0. The prev maps are left alone; they are overwritten with -1
        /// when the entry is recreated.
        /// </summary>
        public void ClearCurContactPageResource()
        {
            if (mDepAddedList.Count > 0)
            {
                int did = mDepAddedList.Last<int>();
                if (mDepPageIndexMap.ContainsKey(did))
                {
                    mDepPageIndexMap.Remove(did);
                }
                // An id can sit in the added list several times, once when it is first seen and
                // once per page advance. The map entry disappears on the first pop, and the
                // ContainsKey guard makes later pops of the same id harmless.
                mDepAddedList.RemoveAt(mDepAddedList.Count - 1);
            }
            if (mSoftEndAddedList.Count > 0)
            {
                int did = mSoftEndAddedList.Last<int>();
                if (mSoftEndPageIndexMap.ContainsKey(did))
                {
                    mSoftEndPageIndexMap.Remove(did);
                }
                mSoftEndAddedList.RemoveAt(mSoftEndAddedList.Count - 1);
            }
            if (mHardEndAddedList.Count > 0)
            {
                int did = mHardEndAddedList.Last<int>();
                if (mHardEndPageIndexMap.ContainsKey(did))
                {
                    mHardEndPageIndexMap.Remove(did);
                }
                mHardEndAddedList.RemoveAt(mHardEndAddedList.Count - 1);
            }
        }
        /// <summary>
        /// Builds one screen of contacts for department dId, or for the root when dId is 0, in the
        /// category order that orderFirst names. The result comes only from the page maps, not from
        /// pageIndex, so successive calls for the same department return successive pages. Each
        /// stage appends to the same list, and a stage's "full page" test counts only what that
        /// stage appended.
        /// </summary>
        public List<ContactItemVo> GetContactMainListDataEx(string orderFirst, int dId = 0, int pageIndex = 0)
        {            
            // The reset happens only at the start of a root listing. Opening a sub-department with
            // pageIndex 0 keeps the state of other departments, so coming back to them continues
            // where they stopped.
            if (pageIndex == 0 && dId == 0)
                initContactPageIndex();
            List<ContactItemVo> list = new List<ContactItemVo>();
            // mRootEntLoaded makes sure the root item appears in the first root call after a reset
            // and not on later pages.
            if (!mRootEntLoaded && dId == 0)
            {
                mRootEntLoaded = true;        
                addRootDepartment(list);        
            }
            int qId = 0;
            // Example: if dId is 0 and the root row id is "12", qId is 12. If no root row was
            // found, qId stays 0, and the queries then use pid '0' and departmentId '0'. int.Parse
            // throws if the stored root id is not numeric.
            qId = (dId == 0 && !string.IsNullOrEmpty(mRootId)) ? int.Parse(mRootId) : dId;

            // All six maps get an entry for qId together, keyed only on mDepPageIndexMap, so they
            // are expected to hold the same set of ids.
            if (!mDepPageIndexMap.ContainsKey(qId))
            {
                mDepPageIndexMap[qId] = 0;
                mDepAddedList.Add(qId);
                mSoftEndPageIndexMap[qId] = 0;
                mSoftEndAddedList.Add(qId);
                mHardEndPageIndexMap[qId] = 0;
                mHardEndAddedList.Add(qId);
                // A prev value of -1 never equals a page index, so the category counts as not
                // exhausted. A stage copies the current index into prev when it reads a short
                // page, and from then on it returns true without querying.
                mPrevDepPageIndexMap[qId] = -1;
                mPrevHardEndPageIndexMap[qId] = -1;
                mPrevSoftEndPageIndexMap[qId] = -1;
            }
            // getSoftEndList and getHardEndList stamp this name onto every member they add, so it
            // must be set before the switch.
            mDepName = getDepName_priv(qId);
            // A stage returns true when it read a full page or when its category was already
            // exhausted. The switch stops at a stage that returned true as long as each later
            // category is exhausted or still on page 0. Example with mPageNum 50: on the first
            // call, 20 departments come back (short, so departments are now exhausted), then 50
            // soft-end users (full, so that index becomes 1). The hard-end index is 0, so the call
            // stops with 70 items.
            switch (orderFirst)
            {
                case "DEP_USER_DEVICE":
                    {
                        if (getDepList(list, qId, pageIndex) && (mSoftEndPageIndexMap[qId] == mPrevSoftEndPageIndexMap[qId] || mSoftEndPageIndexMap[qId] == 0) && (mHardEndPageIndexMap[qId] == mPrevHardEndPageIndexMap[qId] || mHardEndPageIndexMap[qId] == 0))
                            break;
                        // Soft-end users come second here. After a full page, the call stops
                        // unless hard-end paging is already under way and not yet exhausted.
                        if (getSoftEndList(list, qId, pageIndex) && ((mHardEndPageIndexMap[qId] == 0|| mHardEndPageIndexMap[qId] == mPrevHardEndPageIndexMap[qId])))
                            break;
                        if (getHardEndList(list, qId, pageIndex))
                            break;
                        break;
                    }
                case "DEP_DEVICE_USER":
                    {
                        if (getDepList(list, qId, pageIndex) && (mSoftEndPageIndexMap[qId] == mPrevSoftEndPageIndexMap[qId] || mSoftEndPageIndexMap[qId] == 0) && (mHardEndPageIndexMap[qId] == mPrevHardEndPageIndexMap[qId] || mHardEndPageIndexMap[qId] == 0))
                            break;
                        // Same scheme as above with hard-end and soft-end members swapped, so
                        // non-'0' clientType members are listed before clientType '0' members.
                        if (getHardEndList(list, qId, pageIndex) && ((mSoftEndPageIndexMap[qId] == 0 || mSoftEndPageIndexMap[qId] == mPrevSoftEndPageIndexMap[qId])))
                            break;
                        if (getSoftEndList(list, qId, pageIndex))
                            break;
                        break;
                    }
                case "USER_DEVICE_DEP":
                    {
                        // Members are listed first, and departments come last. The department
                        // stage is checked against its own page and prev maps in the same way the
                        // member stages are in the other orders.
                        if (getSoftEndList(list, qId, pageIndex) && (mHardEndPageIndexMap[qId] == mPrevHardEndPageIndexMap[qId] || mHardEndPageIndexMap[qId] == 0) && (mDepPageIndexMap[qId] == mPrevDepPageIndexMap[qId] || mDepPageIndexMap[qId] == 0))
                            break;
                        if (getHardEndList(list, qId, pageIndex) && ((mDepPageIndexMap[qId] == 0 || mDepPageIndexMap[qId] == mPrevDepPageIndexMap[qId])))
                            break;
                        if (getDepList(list, qId, pageIndex))
                            break;
                        break;
                    }
                // For any other orderFirst value, no category is read, and the list holds at most
                // the root item.
                default:
                    break;
            }         

            return list;
        }


        /// <summary>
        /// Stateless paging: departments appear only on page 0, and members come in fixed blocks of
        /// 100 selected by pageIndex. With dId 0, the root department row is looked up again on
        /// every call, and its id replaces dId in the later queries.
        /// </summary>
        public List<ContactItemVo> GetContactMainListData(int dId = 0, int pageIndex = 0)
        {
            string sql = string.Empty;
            string rootDepId = string.Empty;
            List<ContactItemVo> list = new List<ContactItemVo>();


            // The root item is appended only on page 0. The else branch repeats the query just to
            // learn the root id for member paging.
            if (dId == 0)
            {
                // 添加根部门
                if (pageIndex == 0)
                {
                    sql = string.Format("SELECT * FROM {0} A WHERE A.pid='0'", contactDepartmentTableName);
                    try
                    {
                        using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                        {
                            using (SQLiteCommand command = new SQLiteCommand())
                            {
                                command.Connection = conn;
                                conn.Open();
                                SQLiteHelper sq = new SQLiteHelper(command);
                                DataTable dt = sq.ExecuteReader(sql);
                                foreach (DataRow row in dt.Rows)
                                {
                                    if (row.Table.Columns.Contains("id"))
                                    {
                                        rootDepId = (string)row["id"];
                                        list.Add(
                                            new ContactItemVo()
                                            {
                                                Type = ContactItemVo.ContactItemType.ITEM_TYPE_ROOT_DEP,
                                                Name = (string)row["name"]
                                            }
                                        );
                                    }
                                }
                                conn.Close();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
                    }
                }
                else
                {
                    sql = string.Format("SELECT * FROM {0} A WHERE A.pid='0'", contactDepartmentTableName);
                    try
                    {
                        using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                        {
                            using (SQLiteCommand command = new SQLiteCommand())
                            {
                                command.Connection = conn;
                                conn.Open();
                                SQLiteHelper sq = new SQLiteHelper(command);
                                DataTable dt = sq.ExecuteReader(sql);
                                foreach (DataRow row in dt.Rows)
                                {
                                    if (row.Table.Columns.Contains("id"))
                                    {
                                        rootDepId = (string)row["id"];
                                    }
                                }
                                conn.Close();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
                    }
                }               

            }
                        
            // 子部门
            if (pageIndex == 0)
            {
                // If no root id was found, dId.ToString() is used. For dId 0 that gives "0", which
                // lists the top-level departments themselves.
                string qId = rootDepId == string.Empty ? dId.ToString() : rootDepId;
                sql = string.Format("SELECT * FROM {0}  WHERE  pid='{1}' ORDER BY [order] ASC", contactDepartmentTableName, qId);
                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                    {
                        using (SQLiteCommand command = new SQLiteCommand())
                        {
                            command.Connection = conn;
                            conn.Open();
                            SQLiteHelper sq = new SQLiteHelper(command);
                            DataTable dt = sq.ExecuteReader(sql);
                            foreach (DataRow row in dt.Rows)
                            {
                                list.Add(
                                    new ContactItemVo()
                                    {
                                        Type = ContactItemVo.ContactItemType.ITEM_TYPE_DEP,
                                        Name = (string)row["name"],
                                        Did = (string)row["id"]
                                    }
                                );
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
                }
            }


            // 成员
            int rowNum = 100;
            // With no root row, member paging has no department to use. The list can still hold
            // the top-level departments added above.
            if (dId == 0 && string.IsNullOrEmpty(rootDepId))
            {
                log.Info("---DB--- contactzip 0kb , did:0  rootId:null");
                return list;
            }
            // Example: with dId 0 and rootDepId "7", depId is 7. With dId 15, depId is 15 whatever
            // rootDepId holds.
            int depId = dId == 0 ? int.Parse(rootDepId) : dId;
            sql = string.Format("SELECT name FROM {0} WHERE id = '{1}'", contactDepartmentTableName, depId);
            string depName = string.Empty;
            try
            {
            using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
       
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        if ((dt != null) && (dt.Rows.Count > 0))
                        {
                            foreach (DataRow row in dt.Rows)
                            {
                                // If several rows share the id, the names are joined with two
                                // spaces and the trailing pair is trimmed. For a single row the
                                // result is just the name. If no row matches, the name stays
                                // empty.
                                depName += (string)row["name"];
                                depName += "  ";
                            }
                            depName = depName.TrimEnd();
                        }
                    }
            }

            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            // LIMIT offset,count picks the block. Example: pageIndex 2 gives LIMIT 200,100, which
            // is rows 201–300 in [order] order.
            sql = string.Format("SELECT * FROM {0} WHERE departmentId='{1}' ORDER BY  [order] ASC LIMIT {2},{3}",
                contactMemberTableName, depId, (pageIndex) * rowNum, rowNum);

            
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            // A NULL in any of these columns makes the string cast throw. The
                            // catch below logs it and keeps the members added so far.
                            list.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                                    Name = (string)row["name"],
                                    Phone = (string)row["phone"],
                                    ClientType = (string)row["clientType"],
                                    CallUri = (string)row["CallUri"],
                                    Avatar = (string)row["avatar"],
                                    ConfNumber = (string)row["ConfNumber"],
                                    Email = (string)row["email"],
                                    DeptName = depName,
                                    Number = (string)row["number"],
                                    Position = (string)row["position"],
                                    Uid = (string)row["id"],
                                }
                            );
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }

            return list;
        }
        /// <summary>
        /// This overload takes the page number and page size from its arguments instead of the
        /// shared maps. It appends into sourceList and always returns null, so its results are seen
        /// only through the list.
        /// </summary>
        private List<ContactItemVo> getSoftEndList(ref List<ContactItemVo> sourceList, int qId, int pageIndex, int pageNum)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE clientType departmentId='{1}' ORDER BY  [order] ASC LIMIT {2},{3}",
                   contactMemberTableName, qId, (pageIndex) * pageNum, pageNum);
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            sourceList.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                                    Name = (string)row["name"],
                                    Phone = (string)row["phone"],
                                    ClientType = (string)row["clientType"],
                                    CallUri = (string)row["CallUri"],
                                    Avatar = (string)row["avatar"],
                                    ConfNumber = (string)row["ConfNumber"],
                                    Email = (string)row["email"],
                                    DeptName = mDepName,
                                    Number = (string)row["number"],
                                    Position = (string)row["position"],
                                    Uid = (string)row["id"],
                                }
                            );
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactMainListData sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            return null;
        }
        /// <summary>
        /// Runs one query on a fresh connection and passes the resulting DataTable to action. An
        /// exception thrown by the query or by the action is caught and logged here, so a callback
        /// that fails halfway leaves its partial appends in the caller's list.
        /// </summary>
        private void excuteSqlCommonAction(string sql, Action<DataTable> action)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        // If action is null, the query still runs and its result is discarded.
                        action?.Invoke(sq.ExecuteReader(sql));
                        conn.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  excuteSqlCommonAction sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
        }
        /// <summary>
        /// Appends the next page of child departments of id, using mDepPageIndexMap[id] as the page
        /// and mPageNum as the size. It returns true when it read a full page and advanced, or when
        /// the department list was already exhausted.
        /// </summary>
        private bool getDepList(List<ContactItemVo> sourceList, int id, int pageIndex)
        {
            int inCount = sourceList.Count;
            log.Debug(string.Format("getDepList enter   inCount : {0}", inCount));
            // The SQL is built before the exhaustion check. Example: page index 2 with mPageNum 50
            // gives LIMIT 100,50.
            string sql = string.Format("SELECT * FROM {0}  WHERE  pid='{1}' ORDER BY [order] ASC LIMIT {2},{3}", contactDepartmentTableName,
                id, mDepPageIndexMap[id] * mPageNum, mPageNum);
            // A page index equal to prev means an earlier call got a short page, so nothing is
            // left to read.
            if (mDepPageIndexMap[id] == mPrevDepPageIndexMap[id])
            {
                log.Debug(string.Format("getDepList same index : {0}", id));
                return true;
            }
            excuteSqlCommonAction(sql, (DataTable dt) => {
                foreach (DataRow row in dt.Rows)
                {
                    sourceList.Add(
                        new ContactItemVo()
                        {
                            Type = ContactItemVo.ContactItemType.ITEM_TYPE_DEP,
                            Name = (string)row["name"],
                            Did = (string)row["id"]
                        }
                    );
                }
            });
            // Only the items this call appended are counted, because inCount was taken on entry. A
            // root item or earlier stages in the same list do not affect the test.
            bool ret = sourceList.Count - inCount >= mPageNum ? true : false;        
            if (ret)
            {
                log.Debug(string.Format("getDepList  ret : {0}", ret));
                mDepPageIndexMap[id]++;
                // The id is recorded again on each advance, so ClearCurContactPageResource can pop
                // this step.
                mDepAddedList.Add(id);
            }
            else
            {
                // Once prev equals the index, later calls take the early return at the top. An
                // exactly full last page advances the index instead, and the next call reads an
                // empty page and marks the list exhausted then.
                mPrevDepPageIndexMap[id] = mDepPageIndexMap[id];
            }
            log.Debug(string.Format("getDepList exit outCnt : {0}", sourceList.Count));
            return ret;
        }
        /// <summary>
        /// Same paging contract as getDepList, but for members of department qId whose clientType
        /// is '0', driven by the soft-end maps.
        /// </summary>
        private bool getSoftEndList(List<ContactItemVo> sourceList, int qId, int pageIndex)
        {
            int inCount = sourceList.Count;
            log.Debug(string.Format("getSoftEndList enter inCount:{0}", inCount));
            string sql = string.Format("SELECT * FROM {0} WHERE departmentId='{1}' AND clientType='0' ORDER BY  [order] ASC LIMIT {2},{3}",
                    contactMemberTableName, qId, mSoftEndPageIndexMap[qId] * mPageNum, mPageNum);
            if (mSoftEndPageIndexMap[qId] == mPrevSoftEndPageIndexMap[qId])
            {
                return true;
            }
            excuteSqlCommonAction(sql, (DataTable dt) => {
                foreach (DataRow row in dt.Rows)
                {
                    sourceList.Add(
                        new ContactItemVo()
                        {
                            Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                            Name = (string)row["name"],
                            Phone = (string)row["phone"],
                            ClientType = (string)row["clientType"],
                            CallUri = (string)row["CallUri"],
                            Avatar = (string)row["avatar"],
                            ConfNumber = (string)row["ConfNumber"],
                            Email = (string)row["email"],
                            DeptName = mDepName,
                            Number = (string)row["number"],
                            Position = (string)row["position"],
                            Uid = (string)row["id"],
                        }
                    );
                }
            });
            bool ret = sourceList.Count - inCount >= mPageNum ? true : false;
            if (ret)
            {
                mSoftEndPageIndexMap[qId]++;
                mSoftEndAddedList.Add(qId);
            }
            else
            {
                // Marks soft-end members of qId as exhausted for the rest of this paging session.
                mPrevSoftEndPageIndexMap[qId] = mSoftEndPageIndexMap[qId];
            }
            log.Debug(string.Format("getSoftEndList exit outCnt:{0}", sourceList.Count));
            return ret;
        }
        /// <summary>
        /// Same paging contract again, for members whose clientType is not '0'. Together with
        /// getSoftEndList it covers every member of the department that has a non-null clientType.
        /// </summary>
        private bool getHardEndList(List<ContactItemVo> sourceList, int qId, int pageIndex)
        {
            int inCount = sourceList.Count;
            log.Debug(string.Format("getHardEndList enter inCount:{0}", inCount));
            string sql = string.Format("SELECT * FROM {0} WHERE departmentId='{1}' AND clientType!='0'" +
                "  ORDER BY  [order] ASC LIMIT {2},{3}", contactMemberTableName, qId, mHardEndPageIndexMap[qId] * mPageNum, mPageNum);
            if (mHardEndPageIndexMap[qId] == mPrevHardEndPageIndexMap[qId])
            {
                log.Debug("getHardEndList same page index return");
                return true;
            }

            excuteSqlCommonAction(sql, (DataTable dt) =>
            {
                foreach (DataRow row in dt.Rows)
                {
                    sourceList.Add(
                        new ContactItemVo()
                        {
                            Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                            Name = (string)row["name"],
                            Phone = (string)row["phone"],
                            ClientType = (string)row["clientType"],
                            CallUri = (string)row["CallUri"],
                            Avatar = (string)row["avatar"],
                            ConfNumber = (string)row["ConfNumber"],
                            Email = (string)row["email"],
                            DeptName = mDepName,
                            Number = (string)row["number"],
                            Position = (string)row["position"],
                            Uid = (string)row["id"],
                        }
                    );
                }
            });
            bool ret = sourceList.Count - inCount >= mPageNum ? true : false;
            if (ret)
            {
                log.Debug(string.Format("getHardEndList ret:{0}", ret));
                mHardEndPageIndexMap[qId]++;
                mHardEndAddedList.Add(qId);
            }
            else
            {
                log.Debug(string.Format("getHardEndList ret:{0}", ret));
                mPrevHardEndPageIndexMap[qId] = mHardEndPageIndexMap[qId];
            }
            log.Debug(string.Format("getDegetHardEndListpList exit outCnt:{0}", sourceList.Count));
            // This recomputes the same expression as ret, so it returns the same value.
            return (sourceList.Count - inCount >= mPageNum ? true : false);
        }
        /// <summary>
        /// Returns the department's name, or an empty string if no row matches or the query fails.
        /// Several matching rows are joined with two spaces.
        /// </summary>
        private string getDepName_priv(int qId)
        {
            string sql = string.Format("SELECT name FROM {0} WHERE id = '{1}'", contactDepartmentTableName, qId);
            string deptName = string.Empty;
            excuteSqlCommonAction(sql, (DataTable dt) => {
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        deptName += (string)row["name"];
                        deptName += "  ";
                    }
                    deptName = deptName.TrimEnd();
                }
            });
            return deptName;
        }
        /// <summary>
        /// Reads the whole group table with no filter or order. Each row becomes an
        /// ITEM_TYPE_SUB_GROUP item carrying its id as GroupId.
        /// </summary>
        public List<ContactItemVo> GetContactGroup()
        {
            string sql = string.Format("SELECT * FROM {0} ", contactGroupTableName);
            List<ContactItemVo> list = new List<ContactItemVo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            list.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_SUB_GROUP,
                                    Name = (string)row["name"],
                                    GroupId = (string)row["id"]
                                }
                            );
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactGroup sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            return list;
        }

        /// <summary>
        /// Reads the whole rooms table. The meeting number goes into ConfNumber, and the room's own
        /// deptName column is used instead of a department lookup.
        /// </summary>
        public List<ContactItemVo> GetContactRooms()
        {
            string sql = string.Format("SELECT * FROM {0} ", contactRoomsTableName);
            List<ContactItemVo> list = new List<ContactItemVo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        DataTable dt = sq.ExecuteReader(sql);
                        foreach (DataRow row in dt.Rows)
                        {
                            list.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_ROOM,
                                    ConfNumber = (string)row["meetingNumber"],
                                    Name = (string)row["displayName"],
                                    DeptName = (string)row["deptName"]
                                }
                            );
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactRooms sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            return list;
        }

        /// <summary>
        /// Lists the members of one group, by name only, in [order] order. groupId is passed as a
        /// bound parameter instead of being formatted into the SQL.
        /// </summary>
        public List<ContactItemVo> GetContactGroupMember(string groupId)
        {
            string sql = string.Format("SELECT * FROM {0} where groupId =@groupId ORDER BY [order] ASC", contactMemberTableName);
            List<ContactItemVo> list = new List<ContactItemVo>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        command.CommandText = sql;
                        // A null groupId is sent as an empty string, so the query matches members
                        // whose groupId is empty.
                        command.Parameters.AddWithValue("@groupId", groupId ?? string.Empty);
                        DataTable dt = new DataTable();
                        using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                        {
                            adapter.Fill(dt);
                        }
                        foreach (DataRow row in dt.Rows)
                        {
                            list.Add(
                                new ContactItemVo()
                                {
                                    Type = ContactItemVo.ContactItemType.ITEM_TYPE_USER,
                                    Name = (string)row["name"]
                                }
                            );
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  GetContactGroupMember sql : {0}  msg : {1} stacktrace : {2}", sql, ex.Message, ex.StackTrace));
            }
            return list;
        }      
        
        
        /// <summary>
        /// Drops the four contact tables, compacts the file, then recreates the tables empty. If
        /// any step in the try block fails, ReCreateContactDB takes over, and the create calls
        /// after the block are skipped.
        /// </summary>
        public void ResetAllContactDB()
        {
            log.Info("---DB--- ResetAllContactDB");
            
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(mSQLiteConnString))
                {
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        command.Connection = conn;
                        conn.Open();
                        SQLiteHelper sq = new SQLiteHelper(command);
                        sq.DropTable(contactMemberTableName);
                        sq.DropTable(contactDepartmentTableName);
                        sq.DropTable(contactGroupTableName);
                        sq.DropTable(contactRoomsTableName);
                        // VACUUM rebuilds the SQLite file so the space freed by the dropped tables
                        // is given back.
                        sq.Execute("vacuum");
                        conn.Close();
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error(string.Format("---DB--- ERROR  ResetAllContactDB  msg : {0} stacktrace : {1}", ex.Message, ex.StackTrace));

                // The early return keeps the create calls below from running against a database in
                // an unknown state.
                ReCreateContactDB();
                return;
            }
            
            // 创建通讯录表格
            createContactMemberTable();
            createContactDepartmentTable();
            createContactGroupTable();
            createContactRoomsTable();
        }

        /// <summary>
        /// Makes sure the database file and the auto-scan-login table exist. When the table is new,
        /// a default DBQRloginConfig is written into it. Every failure is caught and logged, so
        /// callers never see an exception.
        /// </summary>
        private void createQRScanloginConfigTable()
        {
            try
            {
                ADOX.Catalog catalog = new ADOX.Catalog();
                // The file is created only when it is missing. A failure is logged, and the table
                // check below still runs.
                if (!File.Exists(mDBFile))
                {
                    try
                    {
                        catalog.Create(connectionString);
                    }
                    catch (System.Exception ex)
                    {
                        log.Error("create access database failure: " + ex);
                    }           
                }
                // The table is built and the default row written only when the table is absent. If
                // the table already exists, nothing in it is touched.
                if (!IsTableExisting(autoScanLoginTableName))
                {
                    ADODB.Connection connection = new ADODB.Connection();
                    connection.Open(connectionString);
                    catalog.ActiveConnection = connection;
                    ADOX.Table table = new ADOX.Table();
                    table.Name = autoScanLoginTableName;
                    ADOX.Column idColumn = new ADOX.Column();
                    idColumn.Name = "autoScanLogin";
                    idColumn.Type = ADOX.DataTypeEnum.adLongVarWChar;
                    table.Columns.Append(idColumn, idColumn.Type, 0);
                    // The single autoScanLogin column is both the only field and the primary key.
                    table.Keys.Append("FirstTablePrimaryKey", ADOX.KeyTypeEnum.adKeyPrimary, idColumn, null, null);
                    catalog.Tables.Append(table);
                    connection.Close();


                    DBQRloginConfig dbQRloginConfig = new DBQRloginConfig();
                    // The connection is closed before this call, so writing the default config
                    // does not share it.
                    updateQRScanloginConfig_Priv(dbQRloginConfig, true);
                } 
            }
            catch (Exception ex)
            {
                // Errors from opening the connection or appending the table end up here.
                log.Error("create autoRecall table failure: ex" + ex);
            }
        }
    }
}
