/*
 * Handles clicks on upload and remove buttons in the HTML survey view. The clicked element id is
 * parsed into a MediaData held on Locator.Survey, and a file dialog then picks a file. That file
 * is copied into the attachments folder under a unique name, and photos are resized on the way.
 * The copy is recorded in Locator.Survey.Attachments by field id, and script run in the page sets
 * the field value and adds a thumbnail or label plus a Remove button. The Remove button's id uses
 * the same format ParseUploadClass reads, so clicking it comes back through HandleFileUploadClick
 * and deletes the file and those elements.
 */
using Microsoft.Win32;
using SolvaTix;
using System;
using System.IO;
using System.Linq;
using static SolvaTix.Utils;

namespace SymeMex
{
    public static class FileSelection
    {
        static ISurveyUI _context;

        public static void HandleFileUploadClick(ISurveyUI hTMLDisplay, string selection)
        {
            _context = hTMLDisplay;
            ParseUploadClass(selection);

            // The Remove button drops the field's file instead of choosing one.
            if (Locator.Survey.MediaData.Action == MediaClickOptions.Remove)
            {
                RemoveAttachment(Locator.Survey.MediaData);
                return;
            }

            OpenFileDialog fd = new OpenFileDialog();
            try
            {
                // Only photo and audio kinds set a filter. Video, signature and other kinds open
                // the dialog with no filter and no default extension.
                switch (Locator.Survey.MediaData.TypeOfUpload)
                {
                    case UploadType.Photo:
                        fd.DefaultExt = ".jpg";
                        fd.Filter = "JPG Files (*.jpg)|*.jpg|JPEG Files (*.jpeg)|*.jpeg|PNG Files (*.png)|*.png|GIF Files (*.gif)|*.gif";
                        break;
                    case UploadType.Audio:
                    case UploadType.Voice:
                        fd.DefaultExt = ".m4a";
                        fd.Filter =  "MPEG-4 Audio (*.m4a)|*.m4a|Advanced Audio Cocdec (*.aac)|*.aac|MP3 (*.mp3)|*.mp3|Matroska (*.mka)|*.mka|Ogg Vorbis Audio (*.ogg)|*.ogg|Windows Media (*.wma)|*.wma";
                        break;
                }

                // ShowDialog returns a nullable bool. Comparing with false lets both true and null
                // through, while a cancelled dialog returns false.
                if (fd.ShowDialog() != false && fd != null && !string.IsNullOrWhiteSpace(fd.FileName))
                {
                    String fileName = fd.FileName;

                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // The name joins the field id, a new GUID and the source extension, e.g.
                        // q5_1.<guid>.png. Repeat uploads for one field therefore never overwrite
                        // each other; the older copy is deleted in AttachFileToSurvey instead.
                        String filepath = Path.Combine(Locator.Survey.AttachmentsSavePath(), Locator.Survey.MediaData.FieldId + "." + System.Guid.NewGuid().ToString() + Path.GetExtension(fileName));

                        CopyAndAttach(fileName, filepath, Locator.Survey.MediaData);
                        
                    }
                }
            }
            catch (Exception Ex)
            {
                // An exception from the copy or attach steps ends here and is only logged, so the
                // user sees no message.
                Logger.Error("Excpetion caught in SelectPicture", Ex);
            }
        }

        /// <summary>
        /// Deletes the field's attachment, empties the field and takes away its thumbnail or label
        /// and the Remove button, the elements AttachFileToSurvey adds.
        /// </summary>
        private static void RemoveAttachment(MediaData mediaData)
        {
            // Attachments maps a field id such as q5_1 to its copied file path. Without an entry
            // there is nothing to delete, but the page is still cleared.
            string id = mediaData.FieldId;
            string name = mediaData.FieldName;
            if (Locator.Survey.Attachments.ContainsKey(id))
            {
                // RemoveAttachment is called outside HandleFileUploadClick's try. If this delete
                // throws, e.g. on a locked file, the exception goes to that method's caller, and
                // the map entry and the page stay as they were.
                File.Delete(Locator.Survey.Attachments[id]);
                Locator.Survey.Attachments.Remove(id);
            }

            string javascript = string.Empty;
            if (Locator.Survey.RunningJSI)
            {
                // An empty result tells the page's picker that the field now has no file.
                javascript += "if (dataPickers['" + id + "'] != null) { dataPickers['" + id + "'].SetResult('', '[[:UploadServiceCase:]]','" + name + "'); } ";
            }
            javascript += "var ctrl = document.getElementById('" + id + "'); if (ctrl) { ctrl.value = ''; } ";
            // ButtonId is the clicked id, which is the Remove button itself, so the button removes
            // itself along with the thumbnail and the audio label.
            javascript += "['" + name + "_thumbnail', '" + name + "_info_label', '" + mediaData.ButtonId + "'].forEach(function (elementId) { var e = document.getElementById(elementId); if (e) { e.parentNode.removeChild(e); } });";
            Locator.Survey.DoRunJavascript(javascript, true);
        }

        private static void CopyAndAttach(string sourcefilepath, string filepath, MediaData mediaData)
        {
            // Photos go through the resizer, which reports the thumbnail height for the page.
            // Other kinds are copied unchanged, overwriting any file at the target path.
            if (mediaData.TypeOfUpload == UploadType.Photo)
            {
                //get size and resize
                int thumbheight = 0;

                ImageResizeAndCopy(sourcefilepath, filepath, mediaData.ImageSize, out thumbheight);
                AttachFileToSurvey(filepath, thumbheight);
            }
            else
            {
                File.Copy(sourcefilepath, filepath, true);
                AttachFileToSurvey(filepath, 0);
            }
        }

        internal static void ParseUploadClass(string selection)
        {
            MediaClickOptions action;
            UploadType type;
            string id;
            string name;
            ImageSize imageSize;

            // The out overload does the parsing. This wrapper keeps the raw clicked id as ButtonId
            // so that RemoveAttachment can delete that element later.
            ParseUploadClass(selection, out action, out type, out id, out name, out imageSize);

            MediaData mediaData = new MediaData()
            {
                ButtonId = selection,
                TypeOfUpload = type,
                FieldId = id,
                FieldName = name,
                ImageSize = imageSize,
                Action = action
            };

            Locator.Survey.MediaData = mediaData;
        }

        /// <summary>
        /// Expects "action_type[_size]_name" split on '_'. For example, "fileupload_photo_medium_q5"
        /// gives Upload, Photo, Medium, name "q5" and id "q5_1". Enum parsing ignores case, and
        /// extra parts are ignored.
        /// </summary>
        public static void ParseUploadClass(string selection, out MediaClickOptions action, out UploadType type, out string id, out string name, out ImageSize imageSize)
        {
            // These defaults stay if the id has fewer than three parts, which leaves the id and
            // name empty.
            action = MediaClickOptions.Upload;  //default, in case of problems parsing
            type = UploadType.Photo;            
			name = string.Empty;
			id = string.Empty;
            imageSize = ImageSize.Medium;

            // For example, "fileupload_audio_q7" gives type Audio, name q7 and id q7_1, and the
            // size stays Medium.
            String[] selectionParts = selection.Split('_');
            if (selectionParts.Length >= 3)
            {
                // The action part is the [StringValue] text the ids carry, e.g. "filedelete".
                action = Enum.GetValues(typeof(MediaClickOptions)).Cast<MediaClickOptions>().FirstOrDefault(o => string.Equals(o.GetStringValue(), selectionParts[0], StringComparison.OrdinalIgnoreCase));
                // An unknown type falls back to Photo, so the size check below then applies to it.
                if (!Enum.TryParse(selectionParts[1], true, out type)) type = UploadType.Photo;

                if (type == UploadType.Photo)
                {
                    // A numeric third part also parses as an ImageSize. With exactly three parts
                    // the third part is the name, even when it parses as a size.
                    if (selectionParts.Length > 3 && Enum.TryParse(selectionParts[2], true, out imageSize))
                        name = selectionParts[3];
                    else
                    {
                        // A failed TryParse leaves imageSize at the enum's default value, so
                        // Medium is set again here.
                        imageSize = ImageSize.Medium;
                        name = selectionParts[2];
                    }
                }
                else
                {
                    name = selectionParts[2];
                }

                if (name.EndsWith("_1", StringComparison.CurrentCulture))
                {
                    id = name;
                
                    name = id.Replace("_1","");
                }
                else
                {
                    // The page's input element uses this suffixed id, while the thumbnail, label
                    // and button ids use the bare name.
                    id = name+"_1";
                }
            }
        }

        public static void ImageResizeAndCopy(string originalPath, string newPath, ImageSize imageSize, out int thumbheight)
        {
            // Zero means no height is known, and the page then sets only the 50px width.
            thumbheight = 0;
            try
            {
                using (var imgHelper = new Image())
                {
                    // Will only resize if resize size is > 0 (Full is 0 - as we don't want to resize)
                    if (imgHelper.ResizeAndSave(originalPath, (int)imageSize, newPath))
                    {
                        thumbheight = imgHelper.ThumbnailHeight;
                        Logger.Info("Resized and saved image (new size: " + imageSize.ToString() + " ) to " + newPath);
                    }
                    else
                    {
                        // When no resize happens, e.g. for Full, the original is copied unchanged
                        // and the height stays 0.
                        File.Copy(originalPath, newPath, true);
                        Logger.Info("Copied image from " + originalPath + " to " + newPath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception whilst resizing image", ex);
                // This fallback copy has no catch, so a failure here goes to the caller.
                File.Copy(originalPath, newPath, true);
            }
        }

        public static void AttachFileToSurvey(string filepath, int thumbnailHeight)
        {
            // Reads the field details from the MediaData that ParseUploadClass stored, so it must
            // follow that call for the same click.
            AttachFileToSurvey(filepath, Locator.Survey.MediaData.TypeOfUpload, Locator.Survey.MediaData.FieldId, Locator.Survey.MediaData.FieldName, Locator.Survey.MediaData.ButtonId, thumbnailHeight);
        }

        public static void AttachFileToSurvey(string filepath, UploadType type, string id, string name, string buttonId, int thumbnailHeight)
        {
            bool jscriptNeeded = false;
            string javascript = string.Empty;

            // A second file for the same field replaces the first: the old copy is deleted and the
            // map points to the new one. If the delete fails, the map keeps the old path and no
            // script runs, but the new copy stays on disk.
            if (Locator.Survey.Attachments.ContainsKey(id))
            {
                var existingFile = Locator.Survey.Attachments[id];
                Logger.Info("Updated attachment for field " + id + " from " + existingFile + "to " + filepath);

                try
                {
                    File.Delete(existingFile);
                    Locator.Survey.Attachments[id] = filepath;
                    jscriptNeeded = true;
                }
                catch (Exception ex)
                {
                    Logger.Error("Could not delete old attachment for " + id + ": "+existingFile+" - exception is ", ex);
                }
            }
            else if (!File.Exists(filepath))
            {
                Logger.Info("Could not find file for id: " + id);
                jscriptNeeded = false;
            }
            else
            {
                Locator.Survey.Attachments.Add(id, filepath);
                Logger.Info("Added " + filepath + " to attachments list for id " + id);
                jscriptNeeded = true;
            }

            if (jscriptNeeded)
            {
                // All page changes go inside an if (ctrl) block that closes at the end. If the
                // field is missing from the page, only the picker call below still runs.
                javascript = "var ctrl = document.getElementById('" + id + "'); ";

                if (Locator.Survey.RunningJSI)
                {
                    // The page's dataPickers entry is told about the file only when RunningJSI is
                    // set, with a [file]name[/file] value.
                    javascript += "if (dataPickers['" + id + "'] != null) { dataPickers['" + id + "'].SetResult('[file]" + Path.GetFileName(filepath) + "[/file]', '[[:UploadServiceCase:]]','" + name + "'); } ";
                }

                javascript += "if (ctrl)  { ctrl.value = '[file]" + Path.GetFileName(filepath) + "[/file]'; var parent = ctrl.parentNode; ";

                // The thumbnail src points at the copy through the survey's HTML path, not the
                // local disk path.
                string fullFilePath = Locator.Survey.GetHtmlFullFilePath(Path.GetFileName(filepath));

                switch (type)
                {
                    case UploadType.Photo:
                    case UploadType.Video:
                    case UploadType.Signature:
                    // Every type except Audio and Voice gets an image thumbnail, which replaces
                    // any earlier one for the same name.
                    default:
                        {
                            // shows thumbnail
                            javascript += "var oldImg = document.getElementById('"+name+"_thumbnail'); ";
                            javascript += "if (oldImg) { oldImg.parentNode.removeChild(oldImg); } ";
                            javascript += "var oImg = document.createElement('img'); ";
                            javascript += "oImg.setAttribute('id', '" + name + "_thumbnail'); ";
                            javascript += "oImg.setAttribute('src', '" + fullFilePath + "'); ";
                            javascript += "oImg.setAttribute('width', '50px'); ";
                            javascript += "oImg.style.width='50px'; ";
                            // Width is fixed at 50px. Height is set only when the resizer reported
                            // one, e.g. 38 gives 38px.
                            if (thumbnailHeight > 0)
                            {
                                javascript += "oImg.setAttribute('height', '"+thumbnailHeight.ToString()+"px'); ";
                                javascript += "oImg.style.height= '" + thumbnailHeight.ToString() + "px'; ";
                            }
                            javascript += "parent.insertBefore(oImg, ctrl);";
                        }
                        break;
                    case UploadType.Audio:
                    case UploadType.Voice:
                        {
                            // An existing audio label is reused, so repeat uploads don't add a
                            // second label.
                            javascript += "var oLabel = document.getElementById('" + name + "_info_label'); ";
                            javascript += "var insertLabel = false; ";
                            javascript += "if (oLabel == null) { ";
                            javascript += "insertLabel = true; ";
                            javascript += "oLabel = document.createElement('label'); ";
                            javascript += "oLabel.setAttribute('id', '" + name + "_info_label'); } ";
                            javascript += "oLabel.innerHTML = '&nbsp;File attached'; ";
                            javascript += "if (insertLabel == true) { ";
                            javascript += "parent.insertBefore(oLabel, ctrl); }";
                            break;
                        }
                }

                // shows remove button
                string btnId = MediaClickOptions.Remove.GetStringValue() + "_"+type.ToString().ToLower()+"_"+name;
                javascript += "var btnRemove = document.getElementById('" + btnId + "'); ";
                // The button is created only once per field, so a later upload keeps the existing
                // one.
                javascript += "if (btnRemove == null) { ";
                javascript += "btnRemove = document.createElement('input'); ";
                javascript += "btnRemove.setAttribute('type', 'button'); ";
                javascript += "btnRemove.setAttribute('value', 'Remove'); ";
			    javascript += "btnRemove.setAttribute('style', 'margin-left:20px'); ";   
                javascript += "btnRemove.setAttribute('id', '" + btnId + "'); ";
                javascript += "btnRemove.setAttribute('onclick', " + Locator.Survey.MediaCall(MediaClickOptions.Remove, type.ToString().ToLower(), name) + ");";
                javascript += "parent.insertBefore(btnRemove, ctrl); }";

                // Closes the if (ctrl) block opened before the type switch.
                javascript += "} ";
            }

            // The script is empty only when jscriptNeeded stayed false.
            if (javascript != string.Empty)
            {
                Locator.Survey.DoRunJavascript(javascript, true);
            }

        }
    }

}
