/*
 * Stores each incident record as a JSON file named after its id in one directory, which is fixed
 * at construction, using Newtonsoft.Json to read and write. Save, Load and Delete all go through
 * ToIncidentFileFullPath, which turns an id into a path in that directory and refuses ids that
 * carry directory parts. The constructor checks its arguments, and Save throws on a null record.
 * All other failures are logged as warnings and reported through the return value: false, null or
 * an empty list. Load and LoadAll share DeserializeFromJson, which turns an unreadable or
 * malformed file into null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace V5LiteCommon.Models
{
    /// <summary>
    /// Implements file based storage based of <see cref="IIncidentInfoStorage" />.
    /// This class save the IncidentInfo as a json file in a directory.
    /// The file name is IncidentId.json
    /// </summary>
    public class FileBasedIncidentInfoStorage : IIncidentInfoStorage
    {
        /// <summary>
        /// Directory full path.
        /// All file-IO performed base on this directory.
        /// </summary>
        private string StorageDirFullPath { get; set; }
        /// <summary>
        /// Receives every warning these methods report. The constructor rejects null, so the
        /// methods use it without checking.
        /// </summary>
        private VM5LoggingBase Logger { get; set; }

        /// <summary>
        /// The directory is checked only at this moment. Each method checks again because the
        /// directory may be removed later.
        /// </summary>
        public FileBasedIncidentInfoStorage(string storageDirFullPath,VM5LoggingBase logger)
        {
            if (string.IsNullOrWhiteSpace(storageDirFullPath))
            {
                throw new ArgumentException("storageDirFullPath is null or white space.", "storageDirFullPath");
            }
            if (Directory.Exists(storageDirFullPath) == false)
            {
                throw new ArgumentException(string.Format("{0} is not exists. Or it is not a directory.", storageDirFullPath), "storageDirFullPath");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            this.Logger = logger;

            this.Logger.Log(VM5LoggingBase.Level.DEBUG, "FileBasedIncidentInfoStorage() storageDirFullPath: {0}", storageDirFullPath);
            this.StorageDirFullPath = storageDirFullPath;
        }
        
        /// <summary>
        /// Save/Update the incidentInfo.
        /// </summary>
        /// <param name="incidentInfo">Incident inforation.</param>
        /// <returns>Success or not.</returns>
        public bool Save(IncidentInfo incidentInfo)
        {
            if (incidentInfo == null)
            {
                throw new ArgumentNullException("incidentInfo");
            }
            if (string.IsNullOrWhiteSpace(incidentInfo.Id))
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Save incidentInfo.Id is null or white space."); ;
                return false;
            }
            try
            {
                // WriteAllText creates the file or overwrites an existing one, so saving an id
                // that is already stored replaces the record. An id such as "a/b" makes
                // ToIncidentFileFullPath throw, which lands in the catch below and returns false.
                File.WriteAllText(ToIncidentFileFullPath(incidentInfo.Id), JsonConvert.SerializeObject(incidentInfo));
                return true;
            }
            catch (Exception e)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Save failed. {0}",e);
                return false;
            }
        }

        /// <summary>
        /// Load the incident information.
        /// </summary>
        /// <param name="id">Incident id.</param>
        /// <returns>Incident Information if success or null with failure.</returns>
        public IncidentInfo Load(string id)
        {
            // Directory が存在しなければ事前で離脱。
            if (Directory.Exists(this.StorageDirFullPath) == false)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Load {0} is not exists or it is not directory.", this.StorageDirFullPath); ;
                return null;
            }
            // Starts as the raw id so that the warning below still names what was asked for if
            // building the path throws.
            string incidentFileFullPath = id;
            try
            {
                incidentFileFullPath = ToIncidentFileFullPath(id);
                // A missing or malformed file never reaches the catch here: DeserializeFromJson
                // logs it and returns null, which is passed straight back.
                return DeserializeFromJson(incidentFileFullPath);
            }
            catch (Exception e)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Load Failed to load the file {0}. {1}", incidentFileFullPath,e);
                return null;
            }
        }

        /// <summary>
        /// Load all incident information.
        /// </summary>
        /// <returns>Success:ListOfIncidentInformation.
        /// Failure:Empty ListOfIncidentInformation</returns>
        public IEnumerable<IncidentInfo> LoadAll()
        {
            if (Directory.Exists(this.StorageDirFullPath) == false)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#LoadAll {0} is not exists or it is not directory.", this.StorageDirFullPath);
                return new List<IncidentInfo>();
            }
            try
            {
                // Every file in the directory is tried, not only .json files; a file that fails to
                // read or parse becomes null and is dropped by the Where. Select and Where run
                // lazily, so files are read only when the caller enumerates the result, and each
                // enumeration reads them again. Errors at that point are handled inside
                // DeserializeFromJson, not by this catch.
                return Directory.GetFiles(this.StorageDirFullPath)
                    .ToList()
                    .Select(DeserializeFromJson)
                    .Where(incidentInfo => incidentInfo != null);
            }
            catch (Exception e)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#LoadAll failed. {0}", e);
                return new List<IncidentInfo>();
            }
        }
        /// <summary>
        /// Incident ファイルから　Incident情報を Deserialize して返却する。
        /// </summary>
        /// <param name="jsonFullPath"></param>
        /// <returns></returns>
        private IncidentInfo DeserializeFromJson(String jsonFullPath)
        {
            try
            {
                // A file whose text is the JSON literal null also yields null here, so it is
                // treated like a failed read.
                return JsonConvert.DeserializeObject<IncidentInfo>(File.ReadAllText(jsonFullPath));
            }
            catch (Exception e)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING,
                    "FileBasedIncidentInfoStorage#DeserializeFromJson failed to deserialize the file {0}. {1}",
                    jsonFullPath,
                    e);
                return null;
            }
        }

        /// <summary>
        /// Delete the file of incidentInfo.
        /// </summary>
        /// <param name="id">Incident id.</param>
        /// <returns>Success or not.</returns>
        public bool Delete(string id)
        {
            if (Directory.Exists(this.StorageDirFullPath) == false)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Delete {0} is not exists or it is not directory.", this.StorageDirFullPath);
                return false;
            }
            string incidentFileFullPath = id;
            try
            {
                incidentFileFullPath = ToIncidentFileFullPath(id);
                // File.Delete does not throw when the file is absent, so deleting an unknown id
                // still returns true.
                File.Delete(incidentFileFullPath);
                return true;
            }
            catch (Exception e)
            {
                this.Logger.Log(VM5LoggingBase.Level.WARNING, "FileBasedIncidentInfoStorage#Delete Failed to delete the file {0}. {1}", incidentFileFullPath, e);
                return false;
            }
        }

        private string ToIncidentFileFullPath(string id)
        {
            // Path.GetFileName keeps only the last path segment, so any id that contains a
            // directory separator differs from it and is rejected. For example, "../x" yields "x"
            // and throws, while "42" maps to "42.json" in the storage directory.
            if (id != Path.GetFileName(id))
            {
                throw new ArgumentException(string.Format("{0} is not a valid incident id.", id), "id");
            }
            return Path.Combine(this.StorageDirFullPath, string.Format("{0}.json", id));
        }
    }
}
