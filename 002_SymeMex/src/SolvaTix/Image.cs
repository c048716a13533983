/*
 * Shrinks an image file on disk and writes it back out as JPEG. ResizeAndSave runs Load, Resize
 * and Save in that order, passing the data between them through the imageBytes field, which each
 * step replaces. If any step fails, the chain stops and the method returns false. Resize decodes
 * the bytes at a target width, records a thumbnail height from the result and re-encodes it as
 * JPEG. Dispose only clears that state.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolvaTix
{
    public class Image : IImage, IDisposable
    {
        /// <summary>
        /// Holds the original file bytes after Load and the JPEG bytes after Resize; Save writes
        /// whatever it holds.
        /// </summary>
        private byte[] imageBytes;

        public int ThumbnailHeight { get; set; }

        public bool ResizeAndSave(string originalPath, int maxPixels, string newPath)
        {
            bool success = false;

            try
            {
                // Short-circuit evaluation skips Resize when Load fails, and Save runs only when
                // both succeed.
                if (Load(originalPath) && Resize(maxPixels))
                {
                    success = Save(newPath);
                }
            }
            catch (Exception ex)
            {
                SymeMex.Logger.Error("Exception: resize image: " + originalPath + " to " + newPath + ", size = " + maxPixels + " ", ex);
            }

            return success;
        }

        private bool Resize(int maxPixels)
        {
            bool success = false;

            try
            {
                // Only the decode width is set, so WPF scales the height to keep the aspect ratio.
                // A maxPixels of zero or less decodes the image at full size.
                ImageSource imgSource = CreateImage(imageBytes, maxPixels, 0);
                if (imgSource != null && imgSource.Width > 0)
                {
                    // This is the height the image would have at a width of 50, keeping its
                    // proportions: a 200 by 150 result gives 150 * 50 / 200 = 37.5, rounded to 38.
                    // The width check avoids dividing by zero.
                    ThumbnailHeight = (int)Math.Round(imgSource.Height * 50 / imgSource.Width);
                }
                imageBytes = GetEncodedImageData(imgSource);
                success = true;

            }
            catch (Exception ex)
            {
                success = false;
                SymeMex.Logger.Error("Image Resize Exception", ex);
            }

            return success;
        }

        private bool Load(string path)
        {
            bool success = false;

            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    imageBytes = br.ReadBytes((int)fs.Length);
                }

                success = true;

            }
            catch (Exception ex)
            {
                SymeMex.Logger.Error("Image Resize Exception", ex);
                success = false;
            }

            return success;
        }

        private bool Save(string path)
        {
            bool success = false;

            try
            {
                // FileMode.Create overwrites any existing file at path; Load has already closed
                // its stream, so newPath may equal originalPath.
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(imageBytes);
                }
                success = true;
            }
            catch (Exception ex)
            {
                SymeMex.Logger.Error("Image Save Exception", ex);
                success = false;
            }

            return success;
        }

        private static ImageSource CreateImage(byte[] imageData, int decodePixelWidth, int decodePixelHeight)
        {
            if (imageData == null)
                return null;

            BitmapImage theBitmapImage = new BitmapImage();
            theBitmapImage.BeginInit();
            if (decodePixelWidth > 0)
                theBitmapImage.DecodePixelWidth = decodePixelWidth;
            if (decodePixelHeight > 0)
                theBitmapImage.DecodePixelHeight = decodePixelHeight;
            // The MemoryStream is left open here because the BitmapImage reads from it when
            // EndInit decodes.
            theBitmapImage.StreamSource = new MemoryStream(imageData);
            theBitmapImage.CreateOptions = BitmapCreateOptions.None;
            theBitmapImage.CacheOption = BitmapCacheOption.Default;
            theBitmapImage.EndInit();

            return theBitmapImage;
        }

        internal byte[] GetEncodedImageData(ImageSource image)

        {
            byte[] result = null;
            BitmapEncoder encoder = null;

            encoder = new JpegBitmapEncoder();

            // Anything other than a BitmapSource, including null, yields null bytes.
            if (image is BitmapSource)
            {
                MemoryStream ms = new MemoryStream();
                encoder.Frames.Add(BitmapFrame.Create(image as BitmapSource));
                encoder.Save(ms);
                // After saving, the stream position is at the end, so it is rewound before its
                // contents are read into result.
                ms.Seek(0, SeekOrigin.Begin);
                result = new byte[ms.Length];
                BinaryReader br = new BinaryReader(ms);
                br.Read(result, 0, (int)ms.Length);
                br.Close();
                ms.Close();
            }

            return result;
        }

        public void Dispose()
        {
            // Clears the held bytes and height so the buffer can be collected. The instance can
            // still run ResizeAndSave again, since Load refills the field.
            imageBytes = null;
            ThumbnailHeight = 0;
        }

    }
}
