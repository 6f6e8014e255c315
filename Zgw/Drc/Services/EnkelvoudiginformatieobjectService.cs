/*
 * Implements the enkelvoudiginformatieobject operations on top of the item store. A document item
 * holds the metadata and a JSON memo, and its child blob item holds the file. Read and List map
 * blobs through EnkelvoudigInformatieMapper. Download picks a file version by number or by closest
 * modification date, from database storage or the file system. Create decodes base64 content to a
 * temp file, validates its type, creates the document in the exclusive root book and attaches the
 * blob. Lock stores a generated key as the user's app status, and Unlock and Update both require
 * that key. InitServiceFromController hands one service context to both the base class and the
 * item service.
 */
using Dorneno.DornenoApp;
using Dorneno.DornenoDoc;
using Dorneno.DornenoItem;
using Dorneno.DornenoWAPL;
using Dorneno.Zgw.Common;
using Dorneno.Zgw.Drc.Interfaces;
using Dorneno.Zgw.Exceptions;
using Dorneno.Zgw.Drc.Mappers;
using Dorneno.Zgw.Drc.Services.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dorneno.Zgw.Base.Services;
using Dorneno.Zgw.Base;

namespace Dorneno.Zgw.Drc.Services {
    public class EnkelvoudiginformatieobjectService : BaseApiService, IEnkelvoudiginformatieobjectService
    {
        /// <summary>
        /// Used for every item lookup; it receives the same context as this service in
        /// InitServiceFromController.
        /// </summary>
        private IZgwItemService _zgwItemSvc;

        public EnkelvoudiginformatieobjectService(IZgwItemService itemSvc)
        {
            _zgwItemSvc = itemSvc;
        }

        public override void InitServiceFromController(ServiceContext serviceContext)
        {
            // Both receive the same context, so App and zgwUriDict resolve identically here and in
            // the item service.
            base.InitServiceFromController(serviceContext);
            _zgwItemSvc.InitServiceFromController(serviceContext);
        }

        public async Task<EnkelvoudigInformatieObject> ReadAsync(Guid uuid, int? versie, string registratieOp)
        {
            // The mapping runs synchronously and is wrapped in a completed task; versie and
            // registratieOp are passed to the mapper to choose the version shown.
            return await Task.FromResult(
                EnkelvoudigInformatieMapper.ToEnkelvoudigInformatieObject(
                    _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob, App, versie, registratieOp, zgwUriDict
                )
            ).ConfigureAwait(true);
        }

        public async Task<FileResponse> DownloadAsync(Guid uuid, int ? versie = null, string registratieOp = null)
        {
            
            // The blob with the uuid's key holds the file, so downloads go to the blob and not to
            // the document.
            IDornenoItemBlob blobItem = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;

            //CHECK IF FILE EXISTS
            if (!blobItem.FileExists)
            {
                throw new NotFoundException("File not found in JOIN");
            }
            
            FileResponse reponse = new FileResponse();

            //CREATE PDF FILE IF NOT EXISTS
            if(blobItem.IsScan && !blobItem.ScanPdfExists)
            {
                blobItem.ToPDF();
            }
            
            //Assing filename
            reponse.FileName = Path.GetFileName(blobItem.FileName);

            //JOIN FILE STORAGE
            var versionFileName = string.Empty;
            DateTime registratieOpDate;
            // A date applies only when no explicit version is given. A registratieOp that does not
            // parse is ignored, and the current file is served. A matching row sets versie from
            // VersionMajor and keeps its FilePath for the file-system branch.
            if (!versie.HasValue && registratieOp != null && DateTime.TryParse(registratieOp, out registratieOpDate))
            {
                var dataRow = DrcMapperCommon.GetVersionFileRowByClosestModifiedDate(blobItem.GetFileVersionDataSet(), registratieOpDate);
                if (dataRow != null)
                {
                    versie = DornenoGlobal.ConvertNullToInt32(dataRow["VersionMajor"]);
                    versionFileName = DornenoGlobal.ConvertNullAndTrim(dataRow["FilePath"]);
                }
            }
            if (App.Config.DatabaseFileStorageEnabled)
            {
                // A missing version and version 0 both mean the current major version. Minor
                // version 0 of that major is requested. If no such version exists, Stream stays
                // null.
                if (!versie.HasValue || versie.Value == 0) versie = blobItem.DatabaseBlob.CurrentFileVersion.Major;

                var idbfsFileVersion = blobItem.DatabaseBlob.GetFileVersion(versie.Value, 0);
                if (idbfsFileVersion != null)
                    reponse.Stream = idbfsFileVersion.DFile.CurrentFileVersion.DefaultFileRepresentation.DBinary.GetStream(Dorneno.DornenoDBFileStorage.Interfaces.IDBinaryAccess.Read, false);
            }
            else
            {
                if (!versie.HasValue || versie.Value == 0)
                {
                    // The current file is opened directly with FileShare.ReadWrite so it can be
                    // read while others hold it open; the response owns this stream.
                    reponse.Stream = DornenoGlobal.FileSystem.File.Open(blobItem.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    // The name from the date match takes precedence; otherwise it is looked up by
                    // version number. ExtractVersion then yields the path that is actually read.
                    if (string.IsNullOrEmpty(versionFileName)) versionFileName = blobItem.GetFileVersionName(versie.Value);
                    versionFileName = CommonShared.ExtractVersion(blobItem, versionFileName);
                    if (!string.IsNullOrEmpty(versionFileName))
                    {
                        // The version is copied into memory so the extracted file can be removed
                        // before returning. Presizing with SetLength avoids regrowing the buffer
                        // during CopyTo.
                        var stream = new MemoryStream();
                        using (var file = DornenoGlobal.FileSystem.File.Open(versionFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            stream.SetLength(file.Length);
                            file.CopyTo(stream);
                        }
                        // Rewinds after the copy so the caller reads from the first byte.
                        stream.Seek(0, SeekOrigin.Begin);
                        CommonShared.RemoveVersionTempFile(blobItem, versionFileName);
                        reponse.Stream = stream;
                    }
                }
            }

            // FileSize is set only when a stream was found; an unresolved version returns a
            // response with no stream.
            if (reponse.Stream != null) reponse.FileSize = reponse.Stream.Length;

            return await Task.FromResult(reponse);
        }

        public async Task<EnkelvoudigInformatieObjectData> CreateAsync(EnkelvoudigInformatieObjectData body)
        {
            // Computed outside the try: a failure here happens before any temp path exists, so
            // there is nothing to clean up.
            IMimeTypeInfo mimeTypeInfo = GetFileInfo(body.Formaat, body.Bestandsnaam, body.Inhoud);
            // The timestamp prefix keeps concurrent uploads of the same name apart, for example
            // "<timestamp>-report.pdf".
            string tempPath = Path.Combine(App.Config.TempPath, DornenoGlobal.TimestampString() + "-" + Path.GetFileName(mimeTypeInfo.FileName));
            try
            {
                // Validation runs before the content is written, so a disallowed type never
                // reaches disk.
                ValidateFileInfo(mimeTypeInfo);
                CreateTempFile(tempPath, body.Inhoud);
                // The document is created before the blob because the blob is created under the
                // document's item key.
                DornenoItem.DornenoItem dornenoItem = CreateDocument(body);
                // The mapper writes the created item's values back into body, which is then
                // returned as the response.
                EnkelvoudigInformatieMapper.ToEnkelvoudigInformatieObjectData(CreateNewFile(mimeTypeInfo, tempPath, dornenoItem), body, zgwUriDict, mimeTypeInfo.MimeType);
            }
            finally
            {
                // The temp file is removed whether creation succeeded or threw.
                if (DornenoGlobal.FileSystem.File.Exists(tempPath))
                {
                    DornenoGlobal.FileSystem.File.Delete(tempPath);
                }
            }
            return await Task.FromResult(body).ConfigureAwait(true);
        }

        /// <summary>
        /// Create a temporary file based on the base64 file content
        /// The temporary file can be transferred into a physical Dorneno file
        /// </summary>
        /// <param name="tempPath"></param>
        /// <param name="content"></param>
        private void CreateTempFile(string tempPath, string content)
        {
            // Convert.FromBase64String throws a FormatException on content that is not valid
            // base64, before any file is written.
            DornenoGlobal.FileSystem.File.WriteAllBytes(tempPath, Convert.FromBase64String(content));
            if (!DornenoGlobal.FileSystem.File.Exists(tempPath))
            {
                throw new Exception("Failed to create a file with content.");
            }
        }

        /// <summary>
        /// Insert a new file into the DORNENO system and create an IDornenoItemBlob
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="localFile"></param>
        /// <param name="dornenoItem"></param>
        /// <returns></returns>
        private IDornenoItemBlob CreateNewFile(IMimeTypeInfo fileInfo, string localFile, DornenoItem.DornenoItem dornenoItem)
        {
            IDornenoItemBlob blobItem = DornenoItem.DornenoItem.GetIDornenoItemFromType("BLOB") as DornenoItem.IDornenoItemBlob;
            blobItem.Application = App;
            // On failure the freshly created document is deleted, so no document is left without a
            // file.
            if (!blobItem.NewItem(dornenoItem.ItemKey, "BLOB", string.Empty, localFile, fileInfo.FileName))
            {
                dornenoItem.DeleteItem();
                throw new Exception("Failed to create file EnkelvoudigInformatieObject.");
            }
            return blobItem;
        }

        /// <summary>
        /// Create a document in the DORNENO system based on the request
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private DornenoItem.DornenoItem CreateDocument(EnkelvoudigInformatieObjectData body)
        {
            string documentType = "DOCUMENT";
           
            // New documents always go into the exclusive root book from configuration; this is
            // what lets update and list find them by that book.
            string dornenoBookKey = this.App.Config.ZtcRootExclusiveDocumentBookKey;

            DornenoItem.DornenoItem dornenoItemDocument = DornenoItem.DornenoItem.GetItemFromType(documentType);
            dornenoItemDocument.Application = this.App;
            if (!dornenoItemDocument.NewItem(dornenoBookKey, documentType))
            {
                throw new Exception("Failed to create document EnkelvoudigInformatieObject.");
            }
            // The fields are mapped and committed before the memo is written, so the memo is set
            // on an existing item key.
            EnkelvoudigInformatieMapper.ToDornenoItem(body, dornenoItemDocument);
            dornenoItemDocument.Commit();
            // The content is cleared before serializing, so the memo never holds the file bytes;
            // the body returned to the caller is cleared too.
            body.Inhoud = "";
            var settings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
            };
            var strJson = Newtonsoft.Json.JsonConvert.SerializeObject(body, settings);
            // Set memo is only for a Specifc Exclusive Root Book
            App.Item.SetItemMemo(dornenoItemDocument.ItemKey, strJson);
            return dornenoItemDocument;
        }

        /// <summary>
        /// Validate the file information with regards to the disallowed file types
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        private bool ValidateFileInfo(IMimeTypeInfo fileInfo)
        {
            //Validate if mime type found is correct
            if (string.IsNullOrEmpty(fileInfo.Extension))
            {
                throw new BadRequestException("No file type specified, request can't be processed.");
            }

            //Validate against disallowed file types
            string disallowedFileExtensions = App.Config.DisallowedFileExtensions;
            // The list is pipe-delimited, and entries are matched as "|ext|". For example, ".EXE"
            // is lowercased and stripped of its dot to give "|exe|", which is then searched for in
            // the lowercased list.
            DornenoGlobal.AddPipeIfMissing(ref disallowedFileExtensions);
            
            // The type's extension and the file name's own one are both checked, since the file is
            // stored under that name.
            foreach (string extension in new[] { fileInfo.Extension, Path.GetExtension(fileInfo.FileName) })
            {
                if (!string.IsNullOrEmpty(extension) && disallowedFileExtensions.ToLower().IndexOf("|" + extension.Replace(".", string.Empty).Trim().ToLower() + "|") > -1)
                {
                    throw new BadRequestException("Specified file type " + extension + " is disallowed, request can't be processed.");
                }
            }
            return true;
        }

        /// <summary>
        /// Get file information from request
        /// </summary>
        /// <param name="format"></param>
        /// <param name="fileName"></param>
        /// <param name="fileContent"></param>
        /// <returns></returns>
        private IMimeTypeInfo GetFileInfo(string format, string fileName, string fileContent)
        {
            // The source is chosen in this order. A given format yields the extension and keeps
            // any file name. Otherwise a file name with an extension yields the content type,
            // defaulting to application/octet-stream. A name without an extension takes its type
            // from the content. With neither, the content alone decides.
            IMimeTypeInfo retVal = MimeTypeInfo.Unknown;
            if (!string.IsNullOrEmpty(format))
            {
                string extension = DornenoGlobal.GetExtensionFromContentType(format, "");
                retVal = new MimeTypeInfo(format, extension);
                if (!string.IsNullOrEmpty(fileName))
                {
                    retVal.FileName = fileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                string ext = Path.GetExtension(fileName);
                if (!string.IsNullOrEmpty(ext))
                {
                    retVal = new MimeTypeInfo(DornenoGlobal.GetContentTypeFromExtension(fileName, "application/octet-stream"), ext);
                    retVal.FileName = fileName;
                }
                else
                {
                    // Without an extension the type comes from the content; the name gets its extension.
                    retVal = Utility.GetMimeTypeInfoFromBase64(fileContent);
                    // For example, "report" with content detected as ".pdf" becomes "report.pdf".
                    retVal.FileName = fileName + retVal.Extension;
                }
            }
            else
            {
                retVal = Utility.GetMimeTypeInfoFromBase64(fileContent);
            }
            return retVal;
        }

        public async Task<LockEnkelvoudigInformatieObject> LockAsync(LockEnkelvoudigInformatieObject body, Guid uuid)
        {
            // Locking refuses a document already checked out by anyone. It then checks the
            // document out, generates a key, stores the key as the current user's app status and
            // returns it.
            LockEnkelvoudigInformatieObject retValue = new LockEnkelvoudigInformatieObject();

            var enkelvoudigInformatieObjectItemKey = Utility.ToItemKey(uuid);    
            var itemBlob = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;
            // The lock lives on the blob's parent document, since that is where the check-out
            // status is kept.
            var itemDocument = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(itemBlob.ParentItem, this.App, "DOCUMENT") as IDornenoItemDocument;

            if (!string.IsNullOrEmpty(itemDocument.CheckedOutBy))
            {
                throw new BadRequestException("EnkelvoudigInformatieObject with Id : " + enkelvoudigInformatieObjectItemKey + " is already locked");
            }

            // An empty result means success; any other text is the refusal reason and ends up in
            // the thrown message.
            string result = itemDocument.UpdateCheckInOutStatus(true);

            if (string.IsNullOrEmpty(result))
            {
                // The key is stored under the item key with status 1, and this is what
                // IsEnkelvoudigInformatieObjectLockedByCurrentUser compares against.
                var lockKey = DornenoGlobal.DornenoGetUID();
                this.App.User.SetAppStatus(
                        enkelvoudigInformatieObjectItemKey,
                        1,
                        "ENKELVOUDIGINFORMATIEOBJECTCHECKOUT",
                        lockKey
                );
                retValue.Lock = lockKey;
            }
            else
            {
                throw new Exception("Lock is not allowed : Reason :- " + result);
            }

            return await Task.FromResult(retValue).ConfigureAwait(true);
        }

        public void UnlockAsync(UnlockEnkelvoudigInformatieObject body, Guid uuid)
        {
            // Unlocking requires both a checked-out document and a key equal to the current user's
            // stored one. The app status is only deleted after the check-in succeeds.
            var enkelvoudigInformatieObjectItemKey = Utility.ToItemKey(uuid);
            var itemBlob = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;
            var documentItem = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(itemBlob.ParentItem, this.App, "DOCUMENT") as IDornenoItemDocument;

            if (string.IsNullOrEmpty(documentItem.CheckedOutBy))
            {
                throw new BadRequestException("EnkelvoudigInformatieObject with Id : " + enkelvoudigInformatieObjectItemKey + " is not locked so unlocking it not allowed.");
            }
            else
            {
                if (IsEnkelvoudigInformatieObjectLockedByCurrentUser(enkelvoudigInformatieObjectItemKey, body.Lock, App))
                {
                    string result = documentItem.UpdateCheckInOutStatus(false);
                    if (string.IsNullOrEmpty(result))
                    {
                        this.App.User.DeleteAppStatus(
                           enkelvoudigInformatieObjectItemKey,
                           1,
                           "ENKELVOUDIGINFORMATIEOBJECTCHECKOUT",
                           ""
                       );
                    }
                    else
                    {
                        throw new Exception("Unlock is not allowed : Reason :- " + result);
                    }
                }
                else
                {
                    throw new BadRequestException("Unlocking the EnkelvoudigInformatieObject is not allowed . This can be due to two possible reason : The requested user has not locked the EnkelvoudigInformatieObject or the lock key passed is not a valid key to unlock");
                }
            }
        }

        private bool IsEnkelvoudigInformatieObjectLockedByCurrentUser(string enkelvoudigInformatieObjectItemKey, string lockKey, App app)
        {
            string enkelvoudigInformatieObjectLock = app.User.GetAppStatus(enkelvoudigInformatieObjectItemKey, 1, "ENKELVOUDIGINFORMATIEOBJECTCHECKOUT");
            // An ordinal, case-sensitive match. A missing key never matches, so a user with no stored
            // status (null) cannot pass without a key.
            return !string.IsNullOrEmpty(lockKey) && (string.Compare(enkelvoudigInformatieObjectLock, lockKey) == 0);
        }

        public async Task<EnkelvoudigInformatieObjectWithLockData> UpdateAsync(Guid uuid, EnkelvoudigInformatieObjectWithLockData body, bool isPartialUpdate)
        {

            var enkelvoudigInformatieObjectItemKey = Utility.ToItemKey(uuid);

            // The lock check comes first, so nothing is loaded or validated without the caller's
            // lock key.
            if (!IsEnkelvoudigInformatieObjectLockedByCurrentUser(enkelvoudigInformatieObjectItemKey, body.Lock, App))
            {
                throw new BadRequestException("EnkelvoudigInformatieObject is not locked by the current user , please lock and then try to update.");
            }

            var tempfileName = string.Empty;
            // An empty identificatie is not compared. A non-empty one must match the item key
            // exactly, as an ordinal, case-sensitive comparison.
            if (!string.IsNullOrEmpty(body.Identificatie) && string.Compare(enkelvoudigInformatieObjectItemKey, body.Identificatie) != 0)
            {
                throw new BadRequestException("EnkelvoudigInformatieObject key as identificatie passed in body do not matches with the UUID passed as parameter");
            }
            var itemBlob = _zgwItemSvc.GetItem(uuid, "BLOB") as IDornenoItemBlob;
            var itemDocument = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(itemBlob.ParentItem, this.App, "DOCUMENT") as IDornenoItemDocument;

            try
            {
                // The type must stay unchanged, so this validation runs before any field is mapped
                // onto the items. A partial update without a type keeps the stored one.
                if (!isPartialUpdate || body.Informatieobjecttype != null)
                    this.ValidateInformatieobjecttype(itemDocument, body, this.App);

                // isPartialUpdate is passed to the mappers, which decide from it how fields absent
                // from the body are treated.
                EnkelvoudigInformatieMapper.SetBlobDornenoItem(body, itemBlob, isPartialUpdate);
                EnkelvoudigInformatieMapper.SetDocumentDornenoItem(body, itemDocument, isPartialUpdate);

                // Only if a File Content is passed as part of body perform the below step to update the blob item with file content
                if (!string.IsNullOrEmpty(body.Inhoud))
                {
                    // The new content is written to a temp file and handed to the blob.
                    // UseVersionManagement decides how the blob update treats the previous file.
                    tempfileName = CreateUpdatedFileAtTempLocation(itemBlob, body, this.App);
                    itemBlob.Update(tempfileName, App.Config.UseVersionManagement);
                }                   

                // The memo is updated before itemDocument.Commit, so the changed memo is saved by
                // that commit. The blob is committed before the document.
                UpdateMemoIfAExclusiveRootBookDocument(itemDocument, this.App, body, isPartialUpdate);
                itemBlob.Commit();
                itemDocument.Commit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // tempfileName is only set when content was sent, so the cleanup runs only for
                // content updates.
                if (!string.IsNullOrEmpty(tempfileName))
                {
                    DornenoFSO.DeleteFile(tempfileName);
                }
            }
            return await System.Threading.Tasks.Task.FromResult(EnkelvoudigInformatieMapper.ToEnkelvoudigInformatieObjectWithLockData(itemBlob, body, this.App, this.zgwUriDict)).ConfigureAwait(true);
        }

        private void UpdateMemoIfAExclusiveRootBookDocument(IDornenoItemDocument dornenoItemDocument, App app, EnkelvoudigInformatieObjectWithLockData requestBody, Boolean isPartialUpdate)
        {
            IDornenoItemContainer parentItem = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(dornenoItemDocument.ParentItem, app, "CONTAINER") as IDornenoItemContainer;

            // Only documents of the exclusive root book that already have a memo are changed;
            // others keep their memo untouched.
            if (ServiceCommon.IsExclusiveDocumentRootBook(parentItem) && !string.IsNullOrEmpty(dornenoItemDocument.Memo))
            {
                EnkelvoudigInformatieObject enkelvoudigInformatieObject = this.GetEnkelvoudigInformatieObjectFromMemo(dornenoItemDocument);
                enkelvoudigInformatieObject.Bronorganisatie = MappersCommon.GetValueToBeUpdatedAsPerUpdateType(requestBody.Bronorganisatie, enkelvoudigInformatieObject.Bronorganisatie, isPartialUpdate);
                enkelvoudigInformatieObject.Auteur = MappersCommon.GetValueToBeUpdatedAsPerUpdateType(requestBody.Auteur, enkelvoudigInformatieObject.Auteur, isPartialUpdate);
                enkelvoudigInformatieObject.Taal = MappersCommon.GetValueToBeUpdatedAsPerUpdateType(requestBody.Taal, enkelvoudigInformatieObject.Taal, isPartialUpdate);
                // Verzenddatum takes the request value when one is given. Otherwise a partial
                // update keeps the stored date and a full update clears it.
                enkelvoudigInformatieObject.Verzenddatum = (requestBody.Verzenddatum != null) ? requestBody.Verzenddatum?.DateTime : (isPartialUpdate ? enkelvoudigInformatieObject.Verzenddatum : null);
                
                dornenoItemDocument.Memo = Newtonsoft.Json.JsonConvert.SerializeObject(enkelvoudigInformatieObject);
            }

        }

        private string CreateUpdatedFileAtTempLocation(IDornenoItemBlob blobItem, EnkelvoudigInformatieObjectWithLockData body, App app)
        {
            // The stored file name supplies the type, and a Bestandsnaam in the body replaces only
            // the name. The temp path follows the same timestamp pattern as create.
            var fileNameInDB = System.IO.Path.GetFileName(blobItem.GetFileName());
            IMimeTypeInfo fileInfo = GetFileInfo(null, fileNameInDB, null);
            if (!string.IsNullOrEmpty(body.Bestandsnaam))
            {
                fileInfo.FileName = body.Bestandsnaam;
            }
            var tempPath = Path.Combine(app.Config.TempPath, DornenoGlobal.TimestampString() + "-" + Path.GetFileName(fileInfo.FileName));
            CreateTempFile(tempPath, body.Inhoud);
            return tempPath;
        }

        private void ValidateInformatieobjecttype( IDornenoItemDocument dornenoItemDocument, EnkelvoudigInformatieObjectWithLockData body, App app)
        {
            // The type uuid is taken from the body's URL, relative to zaaktypenUrl and the
            // /informatieobjecttypen/ segment.
            var informatieobjecttypeUuid = Utility.GetUuidFromUrl(this.zgwUriDict["zaaktypenUrl"], new Uri(body.Informatieobjecttype), "/informatieobjecttypen/");
            IDornenoItemContainer parentBook = DornenoItem.DornenoItem.GetIDornenoItemFromExpiringCache(dornenoItemDocument.ParentItem, app, "CONTAINER") as IDornenoItemContainer;

            // In the exclusive root book, the type stored in the memo must equal the requested
            // one, ignoring case. An empty memo skips the check.
            if (ServiceCommon.IsExclusiveDocumentRootBook(parentBook))
            {
                if (string.Compare(dornenoItemDocument.Memo, string.Empty) != 0)
                {
                    var memoInformatieobjecttype = DornenoGlobal.ConvertNullAndTrim(this.GetEnkelvoudigInformatieObjectFromMemo(dornenoItemDocument).Informatieobjecttype);
                    if (string.Compare(memoInformatieobjecttype, body.Informatieobjecttype, true) != 0)
                    {
                        throw new BadRequestException("Informatieobjecttype can not be updated");
                    }
                }
            }
            else
            {
                // Elsewhere, the book's TEXT1 field holds the document type description. The
                // matching case type document, compared case-insensitively, must carry a
                // DocumentId equal to the requested uuid. A missing match is refused as well.
                var dcoumentType = MappersCommon.GetStringDornenoFieldValueFromFieldMap(parentBook, "TEXT1", true);
                var caseTypeDocument = Dorneno.DornenoDoc.Ztc.ZtcCommon.GetZtcCaseTypeInfo(parentBook.ExclusiveParentFolderBook.MetaDataItem)?.CaseType?.CaseTypeDocuments?.CaseTypeDocument?.FirstOrDefault(cd => { return string.Compare(cd.CaseTypeDocumentData.Description, dcoumentType, true) == 0; });
                if (caseTypeDocument == null || string.Compare(caseTypeDocument.CaseTypeDocumentData.DocumentId, DornenoGlobal.ConvertNullAndTrim(informatieobjecttypeUuid), true) != 0)
                {
                    throw new BadRequestException("Informatieobjecttype can not be updated");
                }
            }
        }

        /// <summary>
        /// The documents of the exclusive root book, as ReadAsync maps them, filtered by identificatie
        /// (the blob key) and bronorganisatie, one page of the configured page size.
        /// </summary>
        public async Task<Response> List(string identificatie = null, string bronorganisatie = null, int? page = null)
        {
            // The DOCUMENT children of the exclusive root book are loaded. Each one is represented
            // by its first BLOB child, and documents without a blob are skipped.
            var rootBook = _zgwItemSvc.GetItem(App.Config.ZtcRootExclusiveDocumentBookKey, "CONTAINER") as IDornenoItemContainer;
            rootBook.SetItemFromParent("DOCUMENT", 0, 0);
            var documents = rootBook.Items
                .Select(d => DornenoItem.DornenoItem.GetChildItemKeys(App, d.ItemKey, "BLOB").FirstOrDefault())
                .Where(blobKey => blobKey != null)
                .Select(blobKey => EnkelvoudigInformatieMapper.ToEnkelvoudigInformatieObject(_zgwItemSvc.GetItem(blobKey, "BLOB") as IDornenoItemBlob, App, null, null, zgwUriDict))
                .Where(e => string.IsNullOrEmpty(identificatie) || string.Equals(e.Identificatie, identificatie, StringComparison.OrdinalIgnoreCase))
                .Where(e => string.IsNullOrEmpty(bronorganisatie) || e.Bronorganisatie == bronorganisatie)
                .ToList();
            // As for zaken, only a later page of an empty result is refused.
            if (page > 1 && documents.Count == 0)
            {
                throw new BadRequestException($"Invalid request as there are no records for Page Number = {page}");
            }
            // A page below 1 is treated as 1. A page past the end of a non-empty result returns an
            // empty Results list rather than an error.
            int pageSize = App.Config.ZgwDefaultPageSize, current = Math.Max(page ?? 1, 1);
            // The next and previous links carry the same filters as the request, plus the page
            // number.
            string listUrl = zgwUriDict["drcRootUri"].TrimEnd('/') + "/enkelvoudiginformatieobjecten";
            if (!string.IsNullOrEmpty(identificatie)) listUrl = Utility.AddQueryParams(listUrl, "identificatie", identificatie);
            if (!string.IsNullOrEmpty(bronorganisatie)) listUrl = Utility.AddQueryParams(listUrl, "bronorganisatie", bronorganisatie);
            Func<int, string> pageUrl = p => Utility.AddQueryParams(listUrl, "page", p.ToString());
            var response = new Response
            {
                Count = documents.Count,
                Results = documents.Skip(Utility.GetStartRecordNumber(current, pageSize)).Take(pageSize).ToList(),
                Next = current * pageSize < documents.Count ? pageUrl(current + 1) : null,
                Previous = current > 1 ? pageUrl(current - 1) : null,
            };
            return await Task.FromResult(response).ConfigureAwait(true);
        }

        private EnkelvoudigInformatieObject GetEnkelvoudigInformatieObjectFromMemo(IDornenoItemDocument dornenoItemDocument)
        {
            // With MissingMemberHandling.Ignore, memo JSON with members unknown to
            // EnkelvoudigInformatieObject still deserializes.
            var settings = new Newtonsoft.Json.JsonSerializerSettings()
            {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
            };
            return Newtonsoft.Json.JsonConvert.DeserializeObject<EnkelvoudigInformatieObject>(dornenoItemDocument.Memo, settings);
        }
    }
}
