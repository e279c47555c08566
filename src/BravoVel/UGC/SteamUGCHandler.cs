using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Steamworks;
using System.IO;

namespace BravoVel.UGC
{
		/// <summary>
		/// Wraps one game's Steam Workshop traffic: queries, downloads, uploads, subscriptions,
		/// votes and author names. Each kind of request keeps a single call result, so a new
		/// request of the same kind cancels or replaces the one still pending, and every completion
		/// callback is stored in a shared field rather than per request.
		/// </summary>
		public class SteamUGCHandler
		{
				//This enum is to match the steamworks published file visibility values
				public enum PublishedFileVisibility
				{
						Public = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic,
						FriendsOnly = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly,
						Private = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate,
						/// <summary>
						/// None is not a Steam visibility; UpdateItem treats it as "leave
						/// visibility unchanged" and skips SetItemVisibility. It must stay distinct
						/// from the three Steam values above it.
						/// </summary>
						None = 3}
				;
				//A simple class to handle tying metadata to publishedFileIDs
				private class UGCMetaData
				{
						public UGCMetaData (ulong publishFileID, string metaData)
						{
								this.publishFileID = publishFileID;
								this.metaData = metaData;
						}
		   
						public ulong publishFileID;
						public string metaData;
				}

				//A simple class to handle tying preview icon urls to publishedFileIDs
				private class UGCPreviewItem
				{
						public UGCPreviewItem (ulong publishFileID, string previewURL, uint lastModified)
						{
								this.publishFileID = publishFileID;
								this.previewURL = previewURL;
								this.lastModified = lastModified;
						}
		   
						public ulong publishFileID;
						public string previewURL;
						public uint lastModified;
				}
		
		   
		   
				//A simple class to handle download requests when downloading multiple files
				private class UGCItemDownloadDescriptor
				{
						public UGCHandle_t ugcHandle;
						public ulong publishFileID;
						public uint lastModified;
						public OnUGCItemDownloadComplete onDownloadCompleteCallback;
						public Callback<DownloadItemResult_t> ugcItemDownloadCompletedCallback;
				}

				//A simple class to handle user profile detail download requests
				private class UGCPersonaDownloadDescriptor
				{
						public ulong publishFileID;
						public CSteamID steamUserID;
						public OnPersonaDetailsDownloaded onPersonaDetailsDownloaded;
				}

				//The definition of the callback that is called when a file download requests completes
				public delegate void OnUGCItemDownloadComplete (String folderPath, ulong forPublishFileID, bool isLegacy);

				/// <summary>
				/// Fields left null (or None for visibility) are skipped by UpdateItem, so one
				/// class serves a full create, where everything is set, and a single-field update,
				/// where only one is.
				/// </summary>
				public class FileParams
				{
						public String folderPath = null;
						public String previewPath = null;
						public String title = null;
						public String description = null;
						public IList<String> tags = null;
						public String metaData = null;
						public OnUGCItemUpdatedResult onUploadCompleteCallback = null;
						/// <summary>
						/// None here means a freshly created item keeps whatever visibility Steam
						/// gives it by default unless the caller sets one.
						/// </summary>
						public PublishedFileVisibility visibility = PublishedFileVisibility.None;

				}
		   
				//A simple class to handle upload requests when uploading multiple files
				private class UGCFileUpdateDescriptor
				{
						public UGCUpdateHandle_t ugcHandle;
						public ulong publishFileID;
						public OnUGCItemUpdatedResult onUploadCompleteCallback;
						public CallResult<EItemUpdateStatus> ugcFileUploadStatusCallResult;
				}

				//The definition of the callback that is called when a file upload requests completes
				public delegate void OnUGCItemUpdatedResult (ulong forPublishFileID, bool success, bool isMyFile);

				//The definition of the callback that is called when a query operation completes
				public delegate void OnUGCSteamDetailsQueryCompleted (ulong[] publishedFileIDs, string[] titles,
		                                                              string[] descriptions, uint[] voteUps, uint[] voteDowns, float[] scores, bool[] subscriptionStatuses, uint totalResults);

				//The definition of the callback that is called when a query operation completes
				public delegate void OnUGCMetaDataQueryCompleted (ulong[] publishedFileIDs, string[] metaData,
		                                                          uint totalResults);
				//The definition of the callback that is called when a file/game vote operation completes
				public delegate void OnItemVoteComplete (ulong forPublishFileID);

				public delegate void OnUGCSubscribeComplete (ulong forPublishFileID);

				public delegate void OnUGCPreviewFileDownloadComplete( byte[] downloadedData, ulong forPublishFileID );

				public delegate void OnUGCUnsubscribeComplete (ulong forPublishFileID);

				public delegate void OnUGCItemVoteTypeDownloaded (int vote, ulong forPublishFileID);
				
				public delegate void OnUGCItemVoteAndScoreDetailsDownloaded (ulong publishID, int voteUps, int voteDowns, int reports, float score);
		   
				public delegate void OnPersonaDetailsDownloaded (string authorName, ulong forPublishFileID);
		   
				public delegate void OnUGCWorkshopLegalAgreement (bool userNeedsToAcceptWorkshopLegalAgreement);

				public delegate void OnUGCQueryError (String queryError);
		   
				//The callback that is called when a user vote type download completes
				public OnUGCItemVoteTypeDownloaded onUGCItemVoteTypeDownloaded;

				//The callback that is called when a vote operation completes
				public OnItemVoteComplete onItemVoteComplete;

				//The callback that is called when a subscribe operation completes
				public OnUGCSubscribeComplete onUGCSubscribeComplete;
		   
				//The callback that is called when a unsubscribe operation completes
				public OnUGCUnsubscribeComplete onUGCUnsubscribeComplete;

				//The callback that is called when a query operation completes
				public OnUGCSteamDetailsQueryCompleted onUGCSteamDetailsQueryCompleted;

				//The callback that is called when a query operation completes
				public OnUGCMetaDataQueryCompleted onUGCMetaDataQueryCompleted;
		   
				//The callback that is called when an item update reports the workshop legal agreement status
				public OnUGCWorkshopLegalAgreement onUGCWorshopLegalAgreement;

				//The callback that is called when a call delete item completes
				public OnUGCItemUpdatedResult onUGCDeleteItem;

				//The callback that is called when an operation fails
				public OnUGCQueryError onUGCQueryError;

				//The file params that is current being uploaded
				private FileParams currentFileParams;

				//The file update descriptor that is current being uploaded
				private UGCFileUpdateDescriptor currentFileUpdateDescriptor;

				//Necessary callback handler to receive notiification of a persona state change                                                                                    				
				private Callback<PersonaStateChange_t> personaStateChangeCallback;
		   
				//Necessary call result handler to receive notiification of a query result                                                                                    				
				private CallResult<SteamUGCQueryCompleted_t> ugcQueryCompletedCallResult;             

				//Necessary call result handler to receive notiification of a subscribe operation result    				
				private CallResult<RemoteStorageSubscribePublishedFileResult_t> ugcSubscribeCompletedCallResult;

				//Necessary call result handler to receive notiification of a unsubscribe operation result    				
				private CallResult<RemoteStorageUnsubscribePublishedFileResult_t> ugcUnsubscribeCompletedCallResult;

				//Necessary call result handler to receive notiification of an file creation result                                                                                    				
				private CallResult<CreateItemResult_t> ugcItemCreatedCallResult;            

				//Necessary call result handler to receive notiification of an file update operation status 	
				private CallResult<SubmitItemUpdateResult_t> ugcItemUpdatedCallResult;
				
				//Necessary call result handler to receive notiification of an file user vote operation download	
				private CallResult<GetUserItemVoteResult_t> ugcUserVoteDownloadCallResult;

				//Necessary call result handler to receive notiification of an file user vote operation status 	
				private CallResult<SetUserItemVoteResult_t> ugcItemVoteUpdateCallResult;

				//Necessary call result handler to receive notiification of a file delete result                                                                                    				
				private Callback<RemoteStoragePublishedFileDeleted_t> ugcItemDeletedCallback;

				//Necessary call result handler to receive notiification of a file delete result                                                                                    				
				private CallResult<RemoteStorageDeletePublishedFileResult_t> ugcItemDeletedCallResult;

				//Necessary call result handler to receive notification of a publish data query result    				
				private CallResult<RemoteStorageGetPublishedFileDetailsResult_t> ugcPublishDataCallResult;

		   
				//Holds the details currently faceted by the query
				private IList<SteamUGCDetails_t> ugcSteamDetails;

				//Holds the metadata currently faceted by the query
				private IList<UGCMetaData> ugcMetaDatas;

				//Holds the preview download details (steamworks doesn't set this ahead of download)      					
				private IList<UGCPreviewItem> ugcPreviewItems;

				//Holds the active download jobs
				private IList<UGCItemDownloadDescriptor> ugcItemDownloadDescriptors;

				//Holds the active user profile details download jobs
				private IList<UGCPersonaDownloadDescriptor> ugcPersonaDownloadDescriptors;

				//* Used to calculate the local timestamp*/
				private DateTime epoch;

				//The local working directory we save our userdata, previews and other metadata between launches   			
				String localCacheDirectory;   
				
				/// <summary>
				/// Only one publish-data lookup is tracked at a time; a second
				/// QueryServerPublishData before the first answers makes both results land on the
				/// newer PublishData.
				/// </summary>
				PublishData m_publishedQuery;

				public SteamUGCHandler ()
				{
				}



				/// <summary>
				/// Returns null rather than an empty array when the last query produced nothing, so
				/// callers must check for null.
				/// </summary>
				public string[] CachedUGCFileDescriptions {
						get {
								if (ugcSteamDetails != null && ugcSteamDetails.Count > 0) {
										return ugcSteamDetails.Select (x => x.m_rgchDescription).ToArray<string> ();
								} else {
										return null;
								}
						}
				}

				public string[] CachedUGCFileTitles {
						get {
								if (ugcSteamDetails != null && ugcSteamDetails.Count > 0) {
										return ugcSteamDetails.Select (x => x.m_rgchTitle).ToArray<string> ();
								} else {
										return null;
								}
						}
				}

				/**
				 * 	Simple setup for caching UGC and user content to local directory for later use
				 */
				public void Initialise (string localCacheDirectory)
				{  
						//Initialising the required storage
						ugcSteamDetails = new List<SteamUGCDetails_t> ();      
						ugcMetaDatas = new List<UGCMetaData> ();              
						ugcPreviewItems = new List<UGCPreviewItem> ();                  
						ugcItemDownloadDescriptors = new List<UGCItemDownloadDescriptor> ();
						ugcPersonaDownloadDescriptors = new List<UGCPersonaDownloadDescriptor> ();
						epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				
						//Setting up the local cache directory       					
						this.localCacheDirectory = localCacheDirectory;
				}

				/**
				 * 	Simple tests for UGC and user state
				 */
				//Check if the current item is legacy	                							
				public bool IsItemLegacy (ulong publishID)
				{						
						// GetItemState returns a bit mask, so each Is/Does helper tests one flag;
						// several flags can be set at once, for example installed and needing an
						// update.
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateLegacyItem) != 0;
				}

				//Check if the current item is downloading                							
				public bool IsItemDownloading (ulong publishID)
				{						
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateDownloading) != 0;
				}

				//Check if the current item download is pending                							
				public bool IsItemDownloadPending (ulong publishID)
				{						
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateDownloadPending) != 0;
				}

				//Check if the current item is subscribed to                							
				public bool IsItemSubscribed (ulong publishID)
				{
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateSubscribed) != 0;
				}

				//Check if the current item is installed locally                							
				public bool IsItemInstalled (ulong publishID)
				{
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateInstalled) != 0;
				}

				//Check if the current item needs updating                							
				public bool DoesItemNeedUpdate (ulong publishID)
				{
						return (SteamUGC.GetItemState (new PublishedFileId_t (publishID)) & (uint)EItemState.k_EItemStateNeedsUpdate) != 0;
				}
		   
				public EItemState GetItemState (ulong publishID)
				{
						// Casts the raw mask to the enum; the value can be a combination of flags
						// rather than one named member.
						return (EItemState)(SteamUGC.GetItemState (new PublishedFileId_t (publishID)));
				}
		   
				//Get the directory path for a given UGC file
				public string GetSteamDirectoryPath (ulong publishFileId)
				{
						ulong sizeInBytes;                
						string fullInstallFolder;
						uint bufferFolderLength = (uint)2048;
						uint timeStarted;
                
						// Returns an empty string when Steam has no install info, for example when
						// the item is not installed yet. The 2048 is the buffer size Steam may
						// fill with the path.
						if (SteamUGC.GetItemInstallInfo (new PublishedFileId_t (publishFileId), out sizeInBytes, out fullInstallFolder, bufferFolderLength, out timeStarted)) {		
								return fullInstallFolder;			
						}
                
						return string.Empty;
				}
				public void QueryServerPublishData (PublishData published)
				{
						ulong result = 0;
						// A publishId that does not parse as a number is ignored silently and no
						// callback follows.
						if(ulong.TryParse (published.publishId, out result)){
								m_publishedQuery = published;
								if(ugcPublishDataCallResult == null){
										// The call result is created once and reused; Set replaces
										// any call still waiting, so only the latest lookup
										// reports back.
										ugcPublishDataCallResult = CallResult<RemoteStorageGetPublishedFileDetailsResult_t>.Create (SteamRemoteStoragePublishedDetailsCompleted);
								}
								// The second argument 0 asks for no cached-result age limit; the
								// result goes to SteamRemoteStoragePublishedDetailsCompleted.
								ugcPublishDataCallResult.Set(SteamRemoteStorage.GetPublishedFileDetails (new PublishedFileId_t (result), 0),null);
						}
				}
		   
				/// <summary>
				/// A file-not-found result marks the tracked item deleted; only an OK result copies
				/// the owner ID from the result.
				/// </summary>
				void SteamRemoteStoragePublishedDetailsCompleted(RemoteStorageGetPublishedFileDetailsResult_t result, bool ioFailure){
	
						if(m_publishedQuery!=null) {
								if (result.m_eResult == EResult.k_EResultFileNotFound) {
										m_publishedQuery.SetIsDeleted(true);

								} else if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
										m_publishedQuery.SetOwnerID(result.m_ulSteamIDOwner);

								}
						}
		   
				}

				/**
				 * 	Queries a specific set of UGC handles
				 */
				public void QuerySelectedUGCContent (ulong forUGCPublishID)
				{      
						QuerySelectedUGCContent(new List<ulong>(){forUGCPublishID});
				}
		  
				public void QuerySelectedUGCContent (IList<ulong> forUGCPublishIDs)
				{
						// Builds a details query for exactly these IDs; the count passed must
						// match the array length.
						UGCQueryHandle_t ugcQueryDetailRequestHandle = SteamUGC.CreateQueryUGCDetailsRequest (forUGCPublishIDs.Select(x=>new PublishedFileId_t (x)).ToArray(), (uint)forUGCPublishIDs.Count);
						SteamUGC.SetReturnMetadata (ugcQueryDetailRequestHandle, true);
						SteamUGC.SetReturnLongDescription (ugcQueryDetailRequestHandle, true);
				                
						// Only one UGC query can be tracked; a pending one is cancelled, so its
						// results never arrive and only the newest query updates the cache.
						if ((ugcQueryCompletedCallResult != null)) {
								if (ugcQueryCompletedCallResult.IsActive ()) {
										ugcQueryCompletedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}
				                
						ugcQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create (SteamUGCQueryCompleted);                
						SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest (ugcQueryDetailRequestHandle);
						ugcQueryCompletedCallResult.Set (hSteamAPICall, null);
				}

				/**
				 * 	Queries a specific set of UGC based on user profile and filters
				 */     
				public void QueryFilteredUGCContent (EUserUGCList listType, EUserUGCListSortOrder sortOrder, string searchText = "", IList<String> tagTexts = null, uint pageNumber = 1, AccountID_t accountID = default(AccountID_t))
				{
						// The default account ID means "the signed-in user", so filtered lists are
						// of the local player's own items unless another account is given.
						if (accountID == default(AccountID_t)) {
								accountID = SteamUser.GetSteamID ().GetAccountID ();
						}

						// The same app ID is used as both creator and consumer, so only items made
						// for and by this game are listed.
						AppId_t creatorAndConsumerApp = SteamUtils.GetAppID (); 
				                
						UGCQueryHandle_t ugcQueryDetailRequestHandle = SteamUGC.CreateQueryUserUGCRequest (						
								accountID, 
								listType, 
								EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, 
								sortOrder, 
								creatorAndConsumerApp, 
								creatorAndConsumerApp, 
								pageNumber);

						// Empty search text is skipped rather than sent, so it means no text
						// filter.
						if (!String.IsNullOrEmpty (searchText)) {
								SteamUGC.SetSearchText (ugcQueryDetailRequestHandle, searchText);
						}
						SteamUGC.SetReturnMetadata (ugcQueryDetailRequestHandle, true);
						SteamUGC.SetReturnLongDescription (ugcQueryDetailRequestHandle, true);
				                
						// Every tag added is required. Unlike QueryAllUGCContent, no match-any
						// setting is applied here, so Steam's default applies.
						if ((tagTexts != null) && tagTexts.Count > 0) {
								foreach (String tagText in tagTexts) {
										SteamUGC.AddRequiredTag (ugcQueryDetailRequestHandle, tagText);
								}
						}
				                
						Debug.Log ("Querying for filtered UGC Content : AccountID :" + accountID.m_AccountID + " ListType :" + listType + " SortOrder :" + sortOrder + " SearchText :" + searchText + " Page Number :" + pageNumber);
						DoQueryInternal (ugcQueryDetailRequestHandle);
				}
				
				/**
				 * 	Queries all the UGC of a specified type
				 */
				public void QueryAllUGCContent (EUGCQuery sortAndFilterType, string searchText = "", IList<String> tagTexts = null, bool matchAnyTags = true, uint pageNumber = 1, uint rankedByTrendDays = 0)
				{

						AppId_t creatorAndConsumerApp = SteamUtils.GetAppID ();            
				                
						UGCQueryHandle_t ugcQueryDetailRequestHandle = SteamUGC.CreateQueryAllUGCRequest (sortAndFilterType, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, 
				                                                                                                  creatorAndConsumerApp,
				                                                                                                  creatorAndConsumerApp, 
				                                                                                                  pageNumber);				              
						// Zero means "no trend window", so the call is skipped and Steam's default
						// ranking period is kept.
						if (rankedByTrendDays != 0) {
								SteamUGC.SetRankedByTrendDays (ugcQueryDetailRequestHandle, rankedByTrendDays);
						}
				                
						if (!String.IsNullOrEmpty (searchText)) {
								SteamUGC.SetSearchText (ugcQueryDetailRequestHandle, searchText);
						}
						// With matchAnyTags true an item needs only one of the tags; with false it
						// needs all of them.
						SteamUGC.SetMatchAnyTag (ugcQueryDetailRequestHandle, matchAnyTags);
						SteamUGC.SetReturnMetadata (ugcQueryDetailRequestHandle, true);
						SteamUGC.SetReturnLongDescription (ugcQueryDetailRequestHandle, true);		
						if ((tagTexts != null) && tagTexts.Count > 0) {
								foreach (String tagText in tagTexts) {
										SteamUGC.AddRequiredTag (ugcQueryDetailRequestHandle, tagText);
								}
						}
				                
						Debug.Log ("Querying for All UGC Content : QueryType :" + sortAndFilterType + " SearchText :" + searchText + " Page Number :" + pageNumber);
						DoQueryInternal (ugcQueryDetailRequestHandle);
				}

				//Query for the metadata for a given UGC handle                  
				public void QueryItemMetaData (ulong forPublishID, OnUGCMetaDataQueryCompleted onMetaDataCallBack = null)
				{
						QueryItemMetaData(new List<ulong>(){forPublishID},onMetaDataCallBack);
				}

				//Query for the metadata for a series of UGC handles                  
				public void QueryItemMetaData (IList<ulong> forPublishIDs, OnUGCMetaDataQueryCompleted onMetaDataCallBack = null)
				{
						PublishedFileId_t[] forPublishIds = new PublishedFileId_t[forPublishIDs.Count];
						for(int i =0; i < forPublishIds.Length;i++){
								forPublishIds[i] = new PublishedFileId_t(forPublishIDs[i]);
						}
						UGCQueryHandle_t ugcQueryMetaDataQueryRequestHandle = SteamUGC.CreateQueryUGCDetailsRequest (forPublishIds, (uint)forPublishIds.Length);
						SteamUGC.SetReturnMetadata (ugcQueryMetaDataQueryRequestHandle, true);
						// A null callback keeps whatever metadata handler is already set instead
						// of clearing it.
						if(onMetaDataCallBack != null){
								onUGCMetaDataQueryCompleted = onMetaDataCallBack;
						}
						DoQueryInternal (ugcQueryMetaDataQueryRequestHandle);
				}

				//Simple reusable method for further UGC queries
				private void DoQueryInternal (UGCQueryHandle_t queryHandle)
				{                              
						// Cancelling the pending query means two queries started in quick
						// succession yield one result set, from the second.
						if ((ugcQueryCompletedCallResult != null)) {
								if (ugcQueryCompletedCallResult.IsActive ()) {
										ugcQueryCompletedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}
				                
						ugcQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create (SteamUGCQueryCompleted);
						SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest (queryHandle);
						ugcQueryCompletedCallResult.Set (hSteamAPICall, null);
				}
		  
			   

				/**
				 * 	Downloads the UGC preview icon file also creates a locally cached copy if it doesn't exist
				 */
				public bool DownloadPreviewFile (ulong forPublishID, uint priority, OnUGCPreviewFileDownloadComplete onDownloadCompleteCallback)
				{
						Debug.Log (forPublishID + " " + GetItemState (forPublishID));				
						// Fails fast when the last query found no preview URLs. A null list means
						// Initialise was not called and falls through to the catch.
						if ((ugcPreviewItems != null) && ugcPreviewItems.Count < 1) {
								Debug.Log ("Unable to download preview image as no cached previe items detected");
								return false;
						} 		

						try {
								// Single throws when the ID is absent from the last query's
								// previews, and that is caught below as "not found". Preview URLs
								// exist only for items returned by the most recent successful
								// query.
								UGCPreviewItem previewHandle = ugcPreviewItems.Single (x => x.publishFileID == forPublishID);
								// The disk copy is used only if its write time is no older than
								// the item's last update; see GetLocalCachedFile.
								byte[] localResult = GetLocalCachedFile(forPublishID, previewHandle.lastModified, true);
								if(localResult != null) {
										// This branch calls the callback without a null check,
										// unlike the download branch below.
										onDownloadCompleteCallback(localResult, forPublishID);
										return true;

								} else if (previewHandle != null && onDownloadCompleteCallback != null) {
										DownloadManager.GetBytes (previewHandle.previewURL, delegate(byte[] data) {
												// An empty response is neither cached nor reported,
												// so the caller hears nothing back on a failed
												// fetch.
												if (data.Length > 0) {
														// The cached file's write time is set to the item's
														// update time so later staleness checks compare like
														// with like.
														CacheLocalFile(previewHandle.publishFileID,data,previewHandle.lastModified,true);
							     
														onDownloadCompleteCallback (data, previewHandle.publishFileID);
												}
										});
								} 
						
								Debug.Log ("Downloading UGC preview file for publish ID:" + forPublishID + " with priority:" + priority);
								// True only means the request was served or started; the bytes
								// arrive later through the callback.
								return true;
			              
						} catch  {
								Debug.Log ("Could not find ugcSteamDetail to obtain download handle");
								return false;
						}	
				}
		       
		  
				/**
				 * 	Downloads a given UGC file by publish file ID 
				 */
				public bool DownloadFile (ulong forPublishID, uint priority, OnUGCItemDownloadComplete onDownloadCompleteCallback)
				{
						// Items must come from a prior successful query; the file handle and
						// update time are taken from the cached details.
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count < 1) {
								Debug.Log ("Unable to download file as no cached steam details detected");
								return false;
						} 
						
						try {						
								SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);						
								UGCHandle_t ugcHandle = currentDetails.m_hFile;                              
								// A second download request for the same item drops the first
								// one's callback, so only the newest caller is notified.
								UGCItemDownloadDescriptor prevDownloadJob = ugcItemDownloadDescriptors.SingleOrDefault (x => x.publishFileID == forPublishID);
				                
								if (prevDownloadJob != null) {
										if (prevDownloadJob.ugcItemDownloadCompletedCallback != null) {
												prevDownloadJob.ugcItemDownloadCompletedCallback.Unregister ();
												Debug.Log ("Steam query already in process for " + prevDownloadJob.publishFileID + ", cancelling before new download query");
										}
										ugcItemDownloadDescriptors.Remove (prevDownloadJob);
								} 
								// False here means Steam refused to start the download, for
								// example for a bad ID, and no job is recorded. The second
								// argument false asks Steam not to give it high priority; the
								// priority argument is only logged.
								if (!SteamUGC.DownloadItem (new PublishedFileId_t (forPublishID), false)) {
										return false;
								} else {
										// Each job registers its own global DownloadItemResult_t
										// callback. Every registered callback receives every
										// finished download and looks the job up by ID.
										Callback<DownloadItemResult_t> ugcItemDownloadCompleted = Callback<DownloadItemResult_t>.Create (SteamUGCDownloadCompleted);                       
										UGCItemDownloadDescriptor newDownloadJob = new UGCItemDownloadDescriptor ();
										newDownloadJob.ugcHandle = ugcHandle;
										newDownloadJob.publishFileID = forPublishID;
										newDownloadJob.onDownloadCompleteCallback = onDownloadCompleteCallback;
										newDownloadJob.lastModified = currentDetails.m_rtimeUpdated;
										newDownloadJob.ugcItemDownloadCompletedCallback = ugcItemDownloadCompleted;
										ugcItemDownloadDescriptors.Add (newDownloadJob);
										Debug.Log ("Downloading UGC item for publish ID:" + forPublishID + " with priority:" + priority);
										return true;
								}
						} catch  {
								Debug.Log ("Could not find ugcSteamDetail to obtain download handle");
								return false;
						}			
				}

				/**
				 * 	Creates a new workshop item for use on the workshop, without this a new content upload will not be valid and will not show up in workshop updates
				 */
				public void CreateItem (FileParams itemCreationParams, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						AppId_t creatorAndConsumerApp = SteamUtils.GetAppID ();
						// Creation only reserves an item ID; content is uploaded afterwards by
						// SteamUGCItemCreated, which calls UpdateItem.
						SteamAPICall_t hSteamAPICall = SteamUGC.CreateItem (creatorAndConsumerApp, EWorkshopFileType.k_EWorkshopFileTypeFirst);
				                
						if ((ugcItemCreatedCallResult != null)) {
								if (ugcItemCreatedCallResult.IsActive ()) {
										ugcItemCreatedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}                
						// The parameters are copied so that later changes to the caller's object
						// do not affect the upload that follows creation. Only one creation is
						// tracked at a time.
						currentFileParams = new FileParams ();
						if (itemCreationParams != null) {
								currentFileParams.folderPath = itemCreationParams.folderPath;
								currentFileParams.previewPath = itemCreationParams.previewPath;
								currentFileParams.title = itemCreationParams.title;
								currentFileParams.description = itemCreationParams.description;
								currentFileParams.visibility = itemCreationParams.visibility;
								currentFileParams.tags = itemCreationParams.tags;
								currentFileParams.metaData = itemCreationParams.metaData;
						}
						currentFileParams.onUploadCompleteCallback = onUploadCompleteCallback;
				                
						ugcItemCreatedCallResult = CallResult<CreateItemResult_t>.Create (SteamUGCItemCreated); 
						ugcItemCreatedCallResult.Set (hSteamAPICall, null);
				}
				//Called when the UGC has been created on Steam servers so the pipeline can now begin uploading
				void SteamUGCItemCreated (CreateItemResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								UpdateItem (result.m_nPublishedFileId.m_PublishedFileId, currentFileParams, "Initial upload", currentFileParams.onUploadCompleteCallback);
						} else if (currentFileParams.onUploadCompleteCallback != null) {
								currentFileParams.onUploadCompleteCallback (result.m_nPublishedFileId.m_PublishedFileId, false, false);
						}
						// Cleared after use, so a creation result that arrives late finds null
						// parameters and would throw in UpdateItem.
						currentFileParams = null;
				}

				/**
				 * 	Updates an existing UGC record with a new file - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItem (ulong forPublishID, FileParams itemUpdateParams, String updateNotes, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						AppId_t creatorAndConsumerApp = SteamUtils.GetAppID ();
						// StartItemUpdate is called before any pending update is cancelled, and
						// each call opens a new update handle.
						UGCUpdateHandle_t ugcUpdateHandle = SteamUGC.StartItemUpdate (creatorAndConsumerApp, new PublishedFileId_t (forPublishID));

						if ((ugcItemUpdatedCallResult != null)) {
								if (ugcItemUpdatedCallResult.IsActive ()) {
										ugcItemUpdatedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}
						
						// A trailing slash is added to the folder path, which changes the caller's
						// FileParams in place.
						if (!String.IsNullOrEmpty (itemUpdateParams.folderPath) && !itemUpdateParams.folderPath.EndsWith ("/")) {
								itemUpdateParams.folderPath = itemUpdateParams.folderPath + "/";
						}	
						// Each setter is applied only if its field is set. If any setter returns
						// false the nesting stops, nothing is submitted, and the callback reports
						// the failure.
						if (String.IsNullOrEmpty (itemUpdateParams.folderPath) || SteamUGC.SetItemContent (ugcUpdateHandle, itemUpdateParams.folderPath)) {		
								if (String.IsNullOrEmpty (itemUpdateParams.previewPath) || SteamUGC.SetItemPreview (ugcUpdateHandle, itemUpdateParams.previewPath)) {
										if (String.IsNullOrEmpty (itemUpdateParams.title) || SteamUGC.SetItemTitle (ugcUpdateHandle, itemUpdateParams.title)) {
												if (String.IsNullOrEmpty (itemUpdateParams.description) || SteamUGC.SetItemDescription (ugcUpdateHandle, itemUpdateParams.description)) {
														// The cast relies on the first three enum values
														// matching Steam's; None is filtered out just
														// before.
														if (itemUpdateParams.visibility == PublishedFileVisibility.None || SteamUGC.SetItemVisibility (ugcUpdateHandle, (ERemoteStoragePublishedFileVisibility)itemUpdateParams.visibility)) {
																// A non-null but empty tag list is still sent, which
																// replaces the item's tags with none.
																if (itemUpdateParams.tags == null || SteamUGC.SetItemTags (ugcUpdateHandle, itemUpdateParams.tags)) {
																		if (String.IsNullOrEmpty (itemUpdateParams.metaData) || SteamUGC.SetItemMetadata (ugcUpdateHandle, itemUpdateParams.metaData)) {
																				// Only one update is tracked; ItemUpdateProgress and
																				// SteamUGCItemUpdated read this descriptor.
																				currentFileUpdateDescriptor = new UGCFileUpdateDescriptor ();
																				currentFileUpdateDescriptor.ugcHandle = ugcUpdateHandle;
																				currentFileUpdateDescriptor.publishFileID = forPublishID;
																				currentFileUpdateDescriptor.onUploadCompleteCallback = onUploadCompleteCallback;
                                                     
																				if (!String.IsNullOrEmpty (itemUpdateParams.folderPath)) {
																						Debug.Log ("folderPath: " + itemUpdateParams.folderPath);
																				}
																				if (!String.IsNullOrEmpty (itemUpdateParams.previewPath)) {
																						Debug.Log ("previewPath: " + itemUpdateParams.previewPath);
																				}
																				if (!String.IsNullOrEmpty (updateNotes)) {
																						Debug.Log ("updateNotes: " + updateNotes);
																				}
																				ugcItemUpdatedCallResult = CallResult<SubmitItemUpdateResult_t>.Create (SteamUGCItemUpdated);
																				// The update notes become the change note shown on
																				// the Workshop, not just log text.
																				SteamAPICall_t hSteamAPICall = SteamUGC.SubmitItemUpdate (ugcUpdateHandle, updateNotes);
																				ugcItemUpdatedCallResult.Set (hSteamAPICall, null);
																				return;
																		}
                
																}
														}
														
												}
										}
								}
						}
						// A refused setter is a local failure on the caller's own item.
						if (onUploadCompleteCallback != null) {
								onUploadCompleteCallback (forPublishID, false, true);
						}
				}

				/**
				 * 	Updates an existing UGC record with a new directory path - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemContents (ulong forPublishID, string folderPath, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						// Each single-field helper sends only that field; all others stay unset,
						// so Steam keeps their current values.
						String updateText = "Updated file";
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.folderPath = folderPath;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/**
				 * 	Updates an existing UGC record with a new preview icon path - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemPreview (ulong forPublishID, string previewPath, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						String updateText = "Updated preview icon";
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.previewPath = previewPath;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/**
				 * 	Updates an existing UGC record with a new title - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemTitle (ulong forPublishID, string title, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						String updateText = "Updated title";
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.title = title;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/**
				 * 	Updates an existing UGC record with a new description - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemDescription (ulong forPublishID, string description, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						String updateText = "Updated description";
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.description = description;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/**
				 * 	Updates an existing UGC record with a new visibility - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemVisibility (ulong forPublishID, PublishedFileVisibility visibility, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						String updateText = "Visibility set to " + visibility.ToString ();
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.visibility = visibility;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/**
				 * 	Updates an existing UGC record with a new metadata string - usually this should only be performed after the application has been focused to avoid hangs
				 */
				public void UpdateItemMetaData (ulong forPublishID, string metaData, OnUGCItemUpdatedResult onUploadCompleteCallback)
				{
						String updateText = "Updated meta data";
			                
						FileParams updatedFileParams = new FileParams ();
						updatedFileParams.metaData = metaData;
			                
						UpdateItem (forPublishID, updatedFileParams, updateText, onUploadCompleteCallback);
				}

				/// <summary>
				/// Unsubscribes and sets Private, then deletes. Neither the unsubscribe nor the
				/// visibility result is checked; the delete is attempted even if they failed.
				/// </summary>
				public void DeleteItem (ulong forPublishID, OnUGCItemUpdatedResult onDeleteItemCallback)
				{
						UnsubscribeUGC (forPublishID);
								UpdateItemVisibility (forPublishID, PublishedFileVisibility.Private, delegate(ulong __forPublishId, bool success, bool isMyFile) {
										onUGCDeleteItem = onDeleteItemCallback;
										                
										// The deleted-file callback only logs; the caller is told
										// through OnDeleteItemResult.
										ugcItemDeletedCallback = Callback<RemoteStoragePublishedFileDeleted_t>.Create (OnDeleteItemCallback); 
										ugcItemDeletedCallResult = CallResult<RemoteStorageDeletePublishedFileResult_t>.Create (OnDeleteItemResult);
										ugcItemDeletedCallResult.Set (SteamRemoteStorage.DeletePublishedFile (new PublishedFileId_t (forPublishID)), null);
				               
								});
						
				}

				/**
				 * 	Cancels any UGC downloads and unregisters their callbacks
				 */
				public void CancelDownloads ()
				{
						// Unregisters every job's callback, so downloads Steam is already running
						// still finish but nobody here is told.
						foreach (UGCItemDownloadDescriptor downloadToCancel in ugcItemDownloadDescriptors) {
								if ((downloadToCancel.ugcItemDownloadCompletedCallback != null)) {
										downloadToCancel.ugcItemDownloadCompletedCallback.Unregister ();
								}
						}
						ugcItemDownloadDescriptors.Clear ();
				}

				/**
				 * 	Queries the download progress of a UGC file
				 */
				public float? ItemDownloadProgress (ulong withPublishID)
				{
						EItemState state = (EItemState)(SteamUGC.GetItemState (new PublishedFileId_t (withPublishID)));
						ulong punBytesDownloaded = 0;
						ulong punBytesTotal = 0;
                
						if (SteamUGC.GetItemDownloadInfo (new PublishedFileId_t (withPublishID), out punBytesDownloaded, out punBytesTotal)) {
								// Returns null until Steam knows the total size, so the caller
								// must treat null as "unknown", not as zero. For example,
								// 5,000,000 of 20,000,000 bytes gives 0.25.
								if (punBytesTotal > 0) {
										Debug.Log (state + "  download: " + punBytesDownloaded + " total:" + punBytesTotal);										
										return ((float)punBytesDownloaded / (float)punBytesTotal);
								}
						}
						return null;
				}

				/**
				 * 	Queries the upload progress of a file creation or update
				 */
				public float? ItemUpdateProgress ()
				{
						ulong punBytesProcessed = 0;
						ulong punBytesTotal = 0;
                
						if (currentFileUpdateDescriptor != null) {
								EItemUpdateStatus processingStatus = SteamUGC.GetItemUpdateProgress (currentFileUpdateDescriptor.ugcHandle, out punBytesProcessed, out punBytesTotal);
								// Returns 0, not null, when an update is active but its size is
								// not yet known; null means no update is being tracked.
								return (punBytesTotal > 0 ? ((float)punBytesProcessed / (float)punBytesTotal) : 0);
						}
						return null;
				}

				/**
				 * 	Subscribes to a UGC file which indicates to the user that they are happy to download UGC that isn't theirs. The built in steam UI can be used for this too.              
				 */
				public void SubscribeUGC (ulong forPublishID, OnUGCSubscribeComplete onSubscribeCompleteCallback = null)
				{
						// The shared callback is replaced even if a previous subscribe is still
						// pending, so only the newest caller is told.
						onUGCSubscribeComplete = onSubscribeCompleteCallback;
                
						if ((ugcSubscribeCompletedCallResult != null)) {
								if (ugcSubscribeCompletedCallResult.IsActive ()) {
										ugcSubscribeCompletedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}
                
						ugcSubscribeCompletedCallResult = CallResult<RemoteStorageSubscribePublishedFileResult_t>.Create (SteamUGCSubscribeCompleted); 
						SteamAPICall_t hSteamAPICall = SteamUGC.SubscribeItem (new PublishedFileId_t (forPublishID));
						ugcSubscribeCompletedCallResult.Set (hSteamAPICall, null);
				}

				/**
				 * 	Unsubscribes from a UGC file.             
				 */
				public void UnsubscribeUGC (ulong forPublishID, OnUGCUnsubscribeComplete onUnsubscribeCompleteCallback = null)
				{ 
						onUGCUnsubscribeComplete = onUnsubscribeCompleteCallback;

						if ((ugcUnsubscribeCompletedCallResult != null)) {
								if (ugcUnsubscribeCompletedCallResult.IsActive ()) {
										ugcUnsubscribeCompletedCallResult.Cancel ();
										Debug.Log ("Steam query already in process cancelling before new query");
								}
						}
                
						ugcUnsubscribeCompletedCallResult = CallResult<RemoteStorageUnsubscribePublishedFileResult_t>.Create (SteamUGCUnsubscribeCompleted); 
						SteamAPICall_t hSteamAPICall = SteamUGC.UnsubscribeItem (new PublishedFileId_t (forPublishID));
						ugcUnsubscribeCompletedCallResult.Set (hSteamAPICall, null);
				}                

				/** 
				 * Cast an up/down vote on a file
				 */
				public void SetItemVote (ulong forPublishID, int vote, OnItemVoteComplete onFileVoteCompleteCallback)
				{
						// Zero is treated as "no vote" and nothing is sent. Any positive value
						// votes up and any negative value votes down.
						if(vote==0) {
								return;
						}
						onItemVoteComplete = onFileVoteCompleteCallback;
						                
						// Unlike the other requests, the previous vote call is not cancelled
						// first; the new call result replaces it.
						ugcItemVoteUpdateCallResult = CallResult<SetUserItemVoteResult_t>.Create (SteamUGCFileVoteCompleted); 
						SteamAPICall_t hSteamAPICall = SteamUGC.SetUserItemVote (new PublishedFileId_t (forPublishID), (vote > 0));
						ugcItemVoteUpdateCallResult.Set (hSteamAPICall, null);
				                
				}

				/**
				 * 	Returns current metadata, otherwise empty strign if not found
				 */
				public String GetCachedUGCMetaData (ulong forPublishID)
				{						
						// The metadata cache holds only items from the latest successful query.
						UGCMetaData metaData = ugcMetaDatas.FirstOrDefault (x => x.publishFileID == forPublishID);						
						if (metaData != null) {
								return metaData.metaData;
						} else {
								return string.Empty;
						}
				}
				/**
				 * 	Returns description, otherwise empty string if not found
				 */
				public string GetCachedUGCFileDescription (ulong forPublishID)
				{               

						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return currentDetails.m_rgchDescription;

								} catch  {
										return string.Empty;
								}

						} else {
								return string.Empty;
						}

				}

				/**
				 * 	Returns tags, otherwise null if not found
				 */
				public IList<String> GetCachedUGCTags (ulong forPublishID)
				{               

						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										// Steam returns tags as one comma-separated string; an
										// item with no tags yields a list holding one empty
										// string.
										IList<String> tags = new List<String> (currentDetails.m_rgchTags.Split (new char[] { ',' }));
										return tags;
								} catch  {
										return null;
								}

						} else {
								return null;
						}

				}

				/**
				 * 	Returns title, otherwise empty string if not found
				 */
				public string GetCachedUGCFileTitle (ulong forPublishID)
				{               

						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return currentDetails.m_rgchTitle;

								} catch  {
										return string.Empty;
								}

						} else {
								return string.Empty;
						}

				}

				/**
				 * 	Returns preview handle, otherwise 0 if not found
				 */
				public ulong GetCachedPreviewHandle (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return currentDetails.m_hPreviewFile.m_UGCHandle;
								} catch  {
										return 0;
								}

						} else {
								return 0;
						}
				}

				/**
				 * 	Passes the cached published file vote and score details to the callback if found
				 */
				public void GetCachedUGCPublishedItemVoteAndScoreDetails (ulong forPublishID, OnUGCItemVoteAndScoreDetailsDownloaded onUGCFileVoteAndScoreDetailsDownloadedCallback)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								// For a value type, SingleOrDefault returns an all-default struct
								// when there is no match. That struct is taken to mean "not
								// found", so the callback is then skipped. It throws if the ID
								// appears twice.
								SteamUGCDetails_t currentDetails = ugcSteamDetails.SingleOrDefault (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
								if (!currentDetails.Equals (default(SteamUGCDetails_t)) && onUGCFileVoteAndScoreDetailsDownloadedCallback != null) {
										// Reports are not in the query details, so 0 is always
										// passed.
										onUGCFileVoteAndScoreDetailsDownloadedCallback (forPublishID, (int)currentDetails.m_unVotesUp, (int)currentDetails.m_unVotesDown, 0, currentDetails.m_flScore);
								}
						}
				}

				/**
				 * 	Returns the steam ID of the UGC owner, otherwise an empty steam ID if not found
				 */
				public CSteamID GetCachedUGCFileOwnerSteamID (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return new CSteamID (currentDetails.m_ulSteamIDOwner);

								} catch  {
										return new CSteamID ();
								}

						} else {
								return new CSteamID ();
						}
				}

				/**
				 * 	Returns the visibility of published file which has been downloaded result details
				 */
				public ERemoteStoragePublishedFileVisibility GetCachedUGCFileVisibility (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return currentDetails.m_eVisibility;

								} catch  {
										// An unknown item reports Private, so callers cannot tell
										// "missing" from "private".
										return ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
								}

						} else {
								return ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
						}
				}

				/**
				 * 	Returns created date in a nicer format, otherwise empty string
				 */
				public string GetCachedUGCFileCreatedDate (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return UnixTimeToDateTime (currentDetails.m_rtimeCreated.ToString ()); ;

								} catch  {
										return string.Empty;
								}

						} else {
								return string.Empty;
						}
				}

				/**
				 * 	Returns updated date in a nicer format, otherwise empty string
				 */
				public string GetCachedUGCFileUpdatedDate (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										return UnixTimeToDateTime (currentDetails.m_rtimeUpdated.ToString ()); ;

								} catch  {
										return string.Empty;
								}

						} else {
								return string.Empty;
						}
				}
		   
				private string UnixTimeToDateTime (string text)
				{
						double seconds = double.Parse (text, CultureInfo.InvariantCulture);
						// Adds Steam's Unix seconds to the UTC epoch. The result is formatted in
						// the current culture and left in UTC, not local time. For example, 86400
						// gives 2 January 1970 at midnight.
						return epoch.AddSeconds (seconds).ToString ();
				}

				/**
				 * 	Returns true if the requesting party owns the file
				 */
				public bool GetCachedUGCFileIsMine (ulong forPublishID)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										ulong ownerId = currentDetails.m_ulSteamIDOwner;
										CSteamID currentSteamUser = SteamUser.GetSteamID ();
										// False when the item is not in the last query, not only
										// when someone else owns it.
										return (ownerId == currentSteamUser.m_SteamID);

								} catch  {
										return false;
								}

						} else {
								return false;
						}
				}
				/**
				 * 	Asynchronously downloads user files by file ID which can take some time - use a cached version of the information if available
				 */
				public void GetUGCUserPublishedItemVoteType (ulong forPublishID, OnUGCItemVoteTypeDownloaded onItemVoteDetailsDownloadedCallback)
				{

						// The callback is shared and cleared after one successful result, so
						// overlapping requests notify only the newest caller.
						try {
								onUGCItemVoteTypeDownloaded = onItemVoteDetailsDownloadedCallback;
								if ((ugcUserVoteDownloadCallResult != null)) {
										if (ugcUserVoteDownloadCallResult.IsActive ()) {
												ugcUserVoteDownloadCallResult.Cancel ();
												Debug.Log ("Steam query already in process cancelling before new query");
										}
								}
						
								ugcUserVoteDownloadCallResult = CallResult<GetUserItemVoteResult_t>.Create (SteamUGCGetUserVoteTypeDownloaded); 
								SteamAPICall_t hSteamAPICall = SteamUGC.GetUserItemVote (new PublishedFileId_t (forPublishID));
								ugcUserVoteDownloadCallResult.Set (hSteamAPICall, null);
						} catch  {
						}
				}

				/**
				 *  Helper method to abstract difference in API and get at the same vote data as the cached method
				 */
				public void GetUGCPublishedItemVoteAndScoreDetails (ulong forPublishID, OnUGCItemVoteAndScoreDetailsDownloaded onUGCFileVoteAndScoreDetailsDownloadedCallback)
				{
						try {

								// The existing query handler is swapped for a one-shot one and put
								// back after the first result. A failed query never restores it,
								// and a query that does not include this item returns another
								// item's votes at index 0.
								OnUGCSteamDetailsQueryCompleted cacheOnUGCSteamDetailsQueryCompleted = onUGCSteamDetailsQueryCompleted;
								onUGCSteamDetailsQueryCompleted = delegate(ulong[] publishFileIds, string[] titles, string[] descriptions, uint[] voteUps,uint[] voteDowns, float[] scores, bool[] subscriptionStatuses, uint totalResults) {     
										if (onUGCFileVoteAndScoreDetailsDownloadedCallback != null && publishFileIds.Length > 0) {
												// An empty result (the item banned or missing) has
												// no votes to report.
												onUGCFileVoteAndScoreDetailsDownloadedCallback.Invoke (publishFileIds[0], (int)voteUps[0], (int)voteDowns[0], 0, scores [0]);
										}
										onUGCSteamDetailsQueryCompleted = cacheOnUGCSteamDetailsQueryCompleted;
								};
								QuerySelectedUGCContent(forPublishID);
						} catch  {												
						}
				}

				/**
				 * 	Asyncronously downloads user status from file ID which can take some time - use a cached version of the information if available
				 */
				public void GetCachedUGCFileAuthorName (ulong forPublishID, OnPersonaDetailsDownloaded onPersonaDetailsDownloadedCallback)
				{
						if ((ugcSteamDetails != null) && ugcSteamDetails.Count > 0) {
								try {
										SteamUGCDetails_t currentDetails = ugcSteamDetails.Single (x => x.m_nPublishedFileId.m_PublishedFileId == forPublishID);
										CSteamID ownerCSteamID = new CSteamID (currentDetails.m_ulSteamIDOwner);
										// Only one persona callback exists at a time; earlier
										// pending descriptors stay in the list and are answered by
										// whichever change event names their user.
										if (personaStateChangeCallback != null) {
												personaStateChangeCallback.Unregister ();

										}
										// Create already registers the handler, so the Register
										// call after it adds it a second time.
										personaStateChangeCallback = Callback<PersonaStateChange_t>.Create (SteamPersonaDownloadCompleted);
										personaStateChangeCallback.Register (SteamPersonaDownloadCompleted);
										UGCPersonaDownloadDescriptor userDetails = new UGCPersonaDownloadDescriptor ();
										userDetails.onPersonaDetailsDownloaded = onPersonaDetailsDownloadedCallback;
										userDetails.steamUserID = ownerCSteamID;
										userDetails.publishFileID = forPublishID;
										ugcPersonaDownloadDescriptors.Add (userDetails); 				
										// False means Steam already has the name cached and will
										// send no change event, so completion is simulated at once
										// with just the user's ID.
										if (!SteamFriends.RequestUserInformation (ownerCSteamID, true)) {
												PersonaStateChange_t result = new PersonaStateChange_t();
												result.m_ulSteamID = ownerCSteamID.m_SteamID;
												SteamPersonaDownloadCompleted(result);
										}
								} catch  {
								}
						}
				}
		   
		   
				/**
				 * PRIVATE METHODS
				 * 
				 * Used in conjunction with CallResults
				 */
				 
				//Called when a UGC query completes
				void SteamUGCQueryCompleted (SteamUGCQueryCompleted_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								// The total counts all matches across pages; it is reduced by the
								// items skipped here but is not limited to this page.
								uint returnCount = result.m_unTotalMatchingResults;
								// The caches are replaced wholesale, so every cached getter
								// reflects only the latest successful query.
								ugcSteamDetails.Clear ();  
								ugcMetaDatas.Clear ();      
								ugcPreviewItems.Clear ();  
								
								for (uint index = 0; index < (int)result.m_unNumResultsReturned; index++) {
										SteamUGCDetails_t details = new SteamUGCDetails_t ();
										if (SteamUGC.GetQueryUGCResult (result.m_handle, index, out details)) {
												// Failed or banned items are dropped, so the
												// returned arrays can be shorter than the number of
												// results Steam sent.
												if (details.m_eResult == EResult.k_EResultOK && !details.m_bBanned) {
														ugcSteamDetails.Add (details);                     
														string metaData = string.Empty;
														// Metadata up to 5000 bytes is read. When metadata
														// is not returned, the metadata list falls out of
														// step with the details list.
														if (SteamUGC.GetQueryUGCMetadata (result.m_handle, index, out metaData, (uint)5000)) {
																ugcMetaDatas.Add (new UGCMetaData (details.m_nPublishedFileId.m_PublishedFileId, metaData));
														}
														string previewURL = string.Empty;
														if (SteamUGC.GetQueryUGCPreviewURL (result.m_handle, index, out previewURL, (uint)1024)) {
																// The item's update time is stored with the preview
																// URL so the disk cache can tell when a preview is
																// stale.
																ugcPreviewItems.Add (new UGCPreviewItem (details.m_nPublishedFileId.m_PublishedFileId, previewURL, details.m_rtimeUpdated));
														}
												} else {
														//Ignore due to state
														returnCount--;
														continue;
												}
										}                                            
                    
								}
								Debug.Log ("Querying complete. Metadata downloaded for " + result.m_unNumResultsReturned + " out of " + result.m_unTotalMatchingResults);
								                       	
								// All arrays are built from the same details list so their indexes
								// line up; the metadata array is built from its own list and may
								// not.
								ulong[] publishedFileIDs = ugcSteamDetails.Select(x=>x.m_nPublishedFileId.m_PublishedFileId).ToArray<ulong>();
								String[] titles = ugcSteamDetails.Select(x=>x.m_rgchTitle).ToArray<String>();
								String[] descriptions = ugcSteamDetails.Select(x=>x.m_rgchDescription).ToArray<String>();
								uint[] voteUps = ugcSteamDetails.Select(x=>x.m_unVotesUp).ToArray<uint>();
								uint[] voteDowns = ugcSteamDetails.Select(x=>x.m_unVotesDown).ToArray<uint>();
								float[] scores = ugcSteamDetails.Select(x=>x.m_flScore).ToArray<float>();
								String[] metaDatas = ugcMetaDatas.Select(x=>x.metaData).ToArray<String>();
								
								uint numSubscribedItems = SteamUGC.GetNumSubscribedItems ();
								// Subscription status comes from the local user's subscription
								// list, not from the query, so the flags are always the current
								// user's.
								PublishedFileId_t[] mySubscribedFileIDs = new PublishedFileId_t[numSubscribedItems];
								SteamUGC.GetSubscribedItems (mySubscribedFileIDs, numSubscribedItems);
								
								bool[] subscriptionStatuses = new bool[publishedFileIDs.Length];
								for (int i = 0; i < publishedFileIDs.Length; i++) {
										if (mySubscribedFileIDs.Contains ((PublishedFileId_t)publishedFileIDs[i])) {
												subscriptionStatuses [i] = true;
										}
								}
								if (onUGCSteamDetailsQueryCompleted != null) {
										onUGCSteamDetailsQueryCompleted (publishedFileIDs, titles, descriptions, voteUps,voteDowns, scores, subscriptionStatuses, returnCount); 
								}
								if (onUGCMetaDataQueryCompleted != null) {
										onUGCMetaDataQueryCompleted (publishedFileIDs, metaDatas, returnCount);
								}
								// The metadata callback fires once per query; the details callback
								// stays set.
								onUGCMetaDataQueryCompleted = null;
								//Clean up to prevent further memoryleaks
								SteamUGC.ReleaseQueryUGCRequest (result.m_handle);
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}

				//Called when a file download completes
				void SteamUGCDownloadCompleted (DownloadItemResult_t result)
				{            
						Debug.Log (result.m_eResult.ToString ());
						if (result.m_eResult == EResult.k_EResultOK) {		 
								try {	
										UGCItemDownloadDescriptor currentDownload = ugcItemDownloadDescriptors.FirstOrDefault (x => x.publishFileID == result.m_nPublishedFileId.m_PublishedFileId);
										if (currentDownload != null) {
												ulong sizeInBytes;                
												string folderPath;
												uint bufferFolderLength = (uint)2048;
												uint tempTimeStamp;
												if (SteamUGC.GetItemInstallInfo (result.m_nPublishedFileId, out sizeInBytes, out folderPath,bufferFolderLength, out tempTimeStamp)) {
														if (currentDownload.onDownloadCompleteCallback != null) {
																Debug.Log (GetItemState (result.m_nPublishedFileId.m_PublishedFileId) + " " + folderPath);
																currentDownload.onDownloadCompleteCallback (folderPath, result.m_nPublishedFileId.m_PublishedFileId, IsItemLegacy(result.m_nPublishedFileId.m_PublishedFileId));
														}        



												}
										} else {
												// Thrown so that an unmatched event, one belonging
												// to another listener's download, skips the cleanup
												// below; the catch only logs it.
												throw new System.ArgumentNullException ();
										}
										// The callback and job are removed even when the install
										// info lookup failed, so a download that completes without
										// install info is never retried here.
										currentDownload.ugcItemDownloadCompletedCallback.Unregister ();
										ugcItemDownloadDescriptors.Remove (currentDownload);

								} catch (Exception ex) {
										Debug.Log ("Could not process downloaded ugc file" + ex.Message);
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}
						 
				//Called when a file upload completes
				void SteamUGCItemUpdated (SubmitItemUpdateResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								if (onUGCWorshopLegalAgreement != null) {
										onUGCWorshopLegalAgreement (result.m_bUserNeedsToAcceptWorkshopLegalAgreement);
								} 
								// Assumes an update is tracked; a submit result arriving after
								// another update has cleared the descriptor would throw.
								if (currentFileUpdateDescriptor.onUploadCompleteCallback != null) {
										currentFileUpdateDescriptor.onUploadCompleteCallback (currentFileUpdateDescriptor.publishFileID, true, false);
								}
								Debug.Log ("Item submitted OK");
								
						} else {
								//Check for file ownership error
								if (currentFileUpdateDescriptor.onUploadCompleteCallback != null) {
										CSteamID owner = GetCachedUGCFileOwnerSteamID (currentFileUpdateDescriptor.publishFileID);
										// The flag is true when the cached owner is the current
										// user, as the delegate's isMyFile says.
										bool isMyFile = owner.m_SteamID == SteamUser.GetSteamID ().m_SteamID;
										currentFileUpdateDescriptor.onUploadCompleteCallback (currentFileUpdateDescriptor.publishFileID, false, isMyFile);
								}
								Debug.LogError (result.m_eResult.ToString ());
						}
						currentFileUpdateDescriptor = null;
				}

				void OnDeleteItemCallback (RemoteStoragePublishedFileDeleted_t pCallback)
				{
						Debug.Log ("[" + RemoteStoragePublishedFileDeleted_t.k_iCallback + " - RemoteStoragePublishedFileDeleted] - " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_nAppID);
				}

				void OnDeleteItemResult (RemoteStorageDeletePublishedFileResult_t result, bool ioFailure)
				{
						if (!ioFailure) {
								if (onUGCDeleteItem != null) {
										// Success is reported only for an OK result; an error
										// such as access denied is a failure.
										onUGCDeleteItem (result.m_nPublishedFileId.m_PublishedFileId, result.m_eResult == EResult.k_EResultOK, false);
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}

				void SteamPersonaDownloadCompleted (PersonaStateChange_t result)
				{
						// Every request pending on this owner is answered, for example two items
						// by one author.
						foreach (UGCPersonaDownloadDescriptor currentPersonaRequest in ugcPersonaDownloadDescriptors.Where (x => x.steamUserID.m_SteamID == result.m_ulSteamID).ToList ()) {
								//Anyone can get a steam user name
								String userName = SteamFriends.GetFriendPersonaName (new CSteamID (result.m_ulSteamID));			
								if (currentPersonaRequest.onPersonaDetailsDownloaded != null) {
										currentPersonaRequest.onPersonaDetailsDownloaded (userName, currentPersonaRequest.publishFileID);

								}
								ugcPersonaDownloadDescriptors.Remove (currentPersonaRequest);
						}
				}

				void SteamUGCSubscribeCompleted (RemoteStorageSubscribePublishedFileResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								if (onUGCSubscribeComplete != null) {
										onUGCSubscribeComplete (result.m_nPublishedFileId.m_PublishedFileId);
										onUGCSubscribeComplete = null;
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}

				void SteamUGCUnsubscribeCompleted (RemoteStorageUnsubscribePublishedFileResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								if (onUGCUnsubscribeComplete != null) {
										onUGCUnsubscribeComplete (result.m_nPublishedFileId.m_PublishedFileId);
										onUGCUnsubscribeComplete = null;
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}

				void SteamUGCFileVoteCompleted (SetUserItemVoteResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								if (onItemVoteComplete != null) {
										onItemVoteComplete ((ulong)result.m_nPublishedFileId);
										onItemVoteComplete = null;
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}
		   
				void SteamUGCGetUserVoteTypeDownloaded (GetUserItemVoteResult_t result, bool ioFailure)
				{
						if (!ioFailure && result.m_eResult == EResult.k_EResultOK) {
								if (onUGCItemVoteTypeDownloaded != null) {
										int voted = 0;
										if (result.m_bVotedDown) {
												// Maps Steam's two flags to -1, 1 or 0, with a down
												// vote winning if both are set.
												voted = -1;	
										} else if (result.m_bVotedUp) {
												voted = 1;
										}
										onUGCItemVoteTypeDownloaded (voted, result.m_nPublishedFileId.m_PublishedFileId);
										onUGCItemVoteTypeDownloaded = null;
								}
						} else {
								if (onUGCQueryError != null) {
										onUGCQueryError (result.m_eResult.ToString ());
								}
						}
				}
				
		   
				/**
				 *  Helper methods for local caching
				 */
				public string GetLocalCacheDirectory ()
				{
						if (!Directory.Exists (localCacheDirectory)) {
								Directory.CreateDirectory (localCacheDirectory);
						}
						return localCacheDirectory;
				}

				void CacheLocalFile (ulong publishedFileID, byte[] data, uint updatedTime, bool isPreview)
				{
						// The cache file name is the item ID plus "_preview" or "_data", so each
						// item has at most one file of each kind.
						string filePath = Path.Combine (GetLocalCacheDirectory (), publishedFileID.ToString () + "_" + (isPreview ? "preview" : "data"));

						File.WriteAllBytes (filePath, data);
						// The write time is set to the item's update time rather than the current
						// time. GetLocalCachedFile then treats the file as current until the item
						// is updated again.
						DateTime dtDateTime = new DateTime (1970, 1, 1);
						dtDateTime = dtDateTime.AddSeconds (updatedTime);
						File.SetLastWriteTimeUtc (filePath, dtDateTime);
				}

		      
				byte[] GetLocalCachedFile (ulong publishedFileID, uint updatedTime, bool isPreview)
				{
						string filePath = Path.Combine (GetLocalCacheDirectory (), publishedFileID.ToString () + "_" + (isPreview ? "preview" : "data"));

						if (File.Exists (filePath)) {
								DateTime dtDateTime = new DateTime (1970, 1, 1);
								dtDateTime = dtDateTime.AddSeconds (updatedTime);
								DateTime lastAccessed = File.GetLastWriteTimeUtc (filePath);
								// Stale only when Steam's update time is later than the file's
								// write time. A missing file or a failed read check returns null,
								// so the caller downloads again.
								if (dtDateTime > lastAccessed) {
										return null;
								} else {
										return File.ReadAllBytes (filePath);
								}
						}
						return null;
				}
				//Helper method for copying data between directories				
				private void CopyDirectory(string sourcePath, string destinationPath)
				{
						Directory.CreateDirectory(destinationPath);
						
						// Paths are mapped by text replacement, so the source path should not
						// appear elsewhere inside the paths beneath it.
						foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
								Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));
						
						foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
								File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), true);
				}

				//Simple class to handle downloading media from the web   	
				private class DownloadManager : MonoBehaviour
				{

						private static DownloadManager _instance;

						private static DownloadManager instance {
								get {
										// A GameObject is created lazily to host the coroutines.
										// If it is destroyed, for example on a scene change, the
										// next request creates a new one.
										if (_instance == null) {
												GameObject downloadManagerObject = new GameObject ("Download Manager");
												_instance = downloadManagerObject.AddComponent<DownloadManager> () as DownloadManager;
										}
										return _instance;
								}
						}

						public static void GetBytes (String url, Action<byte[]> callBack)
						{
								// An empty URL is logged and dropped without calling back, so the
								// caller waits forever.
								if (string.IsNullOrEmpty (url)) {
										Debug.LogError ("url is null");
										return;
								}
								instance.StartCoroutine (instance.GetBytesCo (url, callBack));
						}

						public IEnumerator GetBytesCo (String url, Action<byte[]> callBack)
						{
								Debug.Log("URL: "+url);
								WWW www = new WWW (url);
								yield return www;
								if(callBack!=null){
										// The bytes are passed on even when the request failed; an
										// empty array is how a failure reaches
										// DownloadPreviewFile.
										callBack(www.bytes);
								}
						}
				}
		}
}
