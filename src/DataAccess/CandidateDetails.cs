using System;
using System.Collections.Generic;
using System.Data;
using CandidateApp.Data;
using Npgsql;
using NLog;

namespace CandidateApp.DataAccess
{
    /// <summary>
    /// Reads and changes the rows of the candidateDetails table.
    /// </summary>
    public class CandidateDetails
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The sort names the list page uses, mapped to their columns; any other name sorts by modifiedDate.
        /// </summary>
        private static readonly Dictionary<string, string> sortColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "FirstName", "firstName" }, { "Email", "email" }, { "VisaStatus", "visaStatus" },
            { "Location", "location" }, { "ModifiedDate", "modifiedDate" }
        };

        /// <summary>
        /// One page of the candidates that match every filter: text filters anywhere in the field,
        /// case-insensitive, an empty one matching all; an empty visaStatus matches all; a flag that
        /// is false keeps all rows. pageIndex is 0-based; sortDirection true is ascending.
        /// totalRecords counts all matches.
        /// </summary>
        public DataSet GetCandidateDetailsDisplayList(string firstName, string lastName, string location, string email, string skills, string visaStatus, bool isHotList, bool isNew, bool isActive,
                                                      int pageIndex, int pageSize, string sortColumn, bool sortDirection, out long totalRecords)
        {
            string column;
            if (!sortColumns.TryGetValue(sortColumn, out column))
            {
                column = "modifiedDate";
            }

            string where = " FROM candidateDetails WHERE strpos(lower(firstName), lower(@firstName)) > 0 AND strpos(lower(lastName), lower(@lastName)) > 0"
                         + " AND strpos(lower(location), lower(@location)) > 0 AND strpos(lower(email), lower(@email)) > 0 AND strpos(lower(skills), lower(@skills)) > 0"
                         + " AND (@visaStatus = '' OR visaStatus = @visaStatus) AND (NOT @isHotList OR isHotList) AND (NOT @isNew OR isNew) AND (NOT @isActive OR isActive)";

            DataSet ds = DBHelper.ExecuteDataSet("SELECT *" + where + " ORDER BY " + column + (sortDirection ? " ASC" : " DESC") + ", appId LIMIT @pageSize OFFSET @offset;"
                                                 + " SELECT count(*)" + where,
                                                 new NpgsqlParameter("firstName", firstName), new NpgsqlParameter("lastName", lastName), new NpgsqlParameter("location", location),
                                                 new NpgsqlParameter("email", email), new NpgsqlParameter("skills", skills), new NpgsqlParameter("visaStatus", visaStatus),
                                                 new NpgsqlParameter("isHotList", isHotList), new NpgsqlParameter("isNew", isNew), new NpgsqlParameter("isActive", isActive),
                                                 new NpgsqlParameter("pageSize", pageSize), new NpgsqlParameter("offset", pageIndex * pageSize));

            totalRecords = Convert.ToInt64(ds.Tables[1].Rows[0][0]);
            return ds;
        }

        public DataSet GetCandidateDetailsGetByID(long appId)
        {
            return DBHelper.ExecuteDataSet("SELECT * FROM candidateDetails WHERE appId = @appId", new NpgsqlParameter("appId", appId));
        }

        /// <summary>
        /// Returns "Error" when the database call fails.
        /// </summary>
        public string CandidateDetailsDisable(int appId, bool isActive, int modifiedBy)
        {
            try
            {
                DBHelper.ExecuteNonQuery("UPDATE candidateDetails SET isActive = @isActive, modifiedBy = @modifiedBy, modifiedDate = now() WHERE appId = @appId",
                                         new NpgsqlParameter("appId", appId), new NpgsqlParameter("isActive", isActive), new NpgsqlParameter("modifiedBy", modifiedBy));
                return "Success";
            }
            catch (Exception ex)
            {
                logger.Error("{0}({1}) - {2}", "CandidateDetails", "CandidateDetailsDisable", ex.Message);
                return "Error";
            }
        }

        /// <summary>
        /// Returns "Error" when the database call fails.
        /// </summary>
        public string CandidateDetailsDelete(int appId)
        {
            try
            {
                DBHelper.ExecuteNonQuery("DELETE FROM candidateDetails WHERE appId = @appId", new NpgsqlParameter("appId", appId));
                return "Success";
            }
            catch (Exception ex)
            {
                logger.Error("{0}({1}) - {2}", "CandidateDetails", "CandidateDetailsDelete", ex.Message);
                return "Error";
            }
        }
    }
}
