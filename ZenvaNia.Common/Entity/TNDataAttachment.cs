using System;
using System.Drawing;
using ZenvaNia.Common.Tools;

namespace ZenvaNia.Common.Entity
{
    /// <summary>
    /// 附件实体，存储附件信息
    /// </summary>
    [Serializable]
    public class TNDataAttachment
    {
        public long AttLocalId;

        public long NoteLocalId;
        
        public long AttId;

        /// <summary>
        /// Drives IsImage, the Extension fallback and the icon taken from the skin; values from
        /// 10000 to 19999 are treated as image types.
        /// </summary>
        public EAttExtension Type;

        /// <summary>
        /// 附件路径
        /// </summary>
        public string Path;

        /// <summary>
        /// 附件大小
        /// </summary>
        public int Size;

        /// <summary>
        /// 附件状态
        /// </summary>
        public ESyncState State;

        /// <summary>
        /// 附件摘要
        /// </summary>
        public string Digest;

        /// <summary>
        /// 附件版本号
        /// </summary>
        public long Revision;

        /// <summary>
        /// 打开次数
        /// </summary>
        public int AccessTimes;

        /// <summary>
        /// 是否删除
        /// </summary>
        public int Trash;

        /// <summary>
        /// 标记附件还有没上传
        /// </summary>
        public int UploadFlag;

        public int ServerUploadFlag;

        public int NetdiskUploadFlag;

        public bool IsUse;

        public long DownloadSize;

        /// <summary>
        /// 附件创建时间
        /// </summary>
        public DateTime CreateTime;

        /// <summary>
        /// 附件最后访问时间
        /// </summary>
        public DateTime LastAccess;

        /// <summary>
        /// 工作区ID
        /// </summary>
        public long ProjectLocalId;
        
        /// <summary>
        /// 云盘的URL
        /// </summary>
        public string NetdiskUrl;

        /// <summary>
        /// 扩展对象
        /// </summary>
        public object ExpandObject;

        /// <summary>
        /// 附件名称
        /// </summary>
        public string AttName = "";

        /// <summary>
        /// 克隆附件的ID
        /// </summary>
        public long AttCloneId = -1;

        /// <summary>
        /// 附件后缀
        /// </summary>
        public string Extension
        {
            // Prefers the text after the last dot in AttName, so "report.pdf" gives "pdf". A name
            // with no dot, or one ending in a dot, falls back to the Type name with leading
            // underscores stripped and lower-cased, so EAttExtension._SVG gives "svg". Type 0 or
            // OTHER gives an empty string.
            get
            {
                // An empty name returns at once, without looking at Type.
                if (string.IsNullOrEmpty(AttName))
                {
                    return "";
                }
                var index = AttName.LastIndexOf('.');
                if (index != -1 && index + 1 < AttName.Length)
                {
                    return AttName.Substring(index + 1);
                }
                if (Type != 0 && Type != EAttExtension.OTHER)
                {
                    return Type.ToString().TrimStart('_').ToLower();
                }
                return "";
            }
        }

        /// <summary>
        /// 获取附件图片
        /// </summary>
        public Image Img
        {
            get
            {
                var path = "";
                // The attachment path is TNAppParam.AttPath joined to Path with no separator
                // added. Non-image types get a type icon from the skin, requested with first
                // argument 0.
                if (IsImage)
                {
                    path = string.Format("{0}{1}", TNAppParam.AttPath, Path);
                    return TNUtils.ImageFromFile(path);
                }
                else
                {
                    return Framework.TNSkin.S.GetThumbnail(0, (int)Type);
                }
            }
        }

        /// <summary>
        /// 是否为图片
        /// </summary>
        public bool IsImage
        {
            get
            {
                var flag = false;
                // Only enum values from 10000 up to 19999 count as images, and SVG, ICO and TIF
                // are excluded, so those three get the non-image icon.
                if ((int)Type >= 10000 && (int)Type < 20000 &&
                    Type != EAttExtension._SVG &&
                    Type != EAttExtension._ICO &&
                    Type != EAttExtension._TIF)
                {
                    flag = true;
                }
                return flag;
            }
        }
        
        /// <summary>
        /// 构造方法
        /// </summary>
        public TNDataAttachment()
        {
            // Ids start at -1 and ProjectLocalId starts at 0; AttCloneId is also -1 through its
            // initializer.
            AttId = -1;
            AttLocalId = -1;
            NoteLocalId = -1;
            NetdiskUploadFlag = 0;
            ProjectLocalId = 0;
            NetdiskUrl = "";
            IsUse = false;
        }

        /// <summary>
        /// 获取缩略图
        /// </summary>
        /// <returns></returns>
        public Image GetThumbnail()
        {
            // Non-image types return the skin icon from Img and never write a cached thumbnail.
            if (!IsImage)
            {
                return Img;
            }
            Image img = null;
            // The cache file mirrors Path under TNAppParam.AttThumbnailPath; GetSrcPath also keeps
            // its cards in that folder.
            var imagePath = string.Format("{0}{1}", TNAppParam.AttThumbnailPath, Path);
            img = TNUtils.ImageFromFile(imagePath);
            if (img != null)
            {
                return img;
            }
            img = Img;
            if (img == null)
            {
                return null;
            }
            // An image narrower or shorter than 48 pixels gets no thumbnail, and null is returned.
            if (img.Width < 48 || img.Height < 48)
            {
                return null;
            }
            //缩略图的长宽比按照4：3比例
            const int thumbnailWidth = 156;
            const int thumbnailHight = 117;
            var oldHeight = thumbnailHight;
            var oldWidth = thumbnailWidth;
            // When both sides exceed the 156×117 target, the crop window is the largest 4:3 region
            // that fits. A 400×200 image has ratio 2.0, which is greater than 1.33, so the height
            // stays 200 and the width becomes (int)(200*156/117) = 266.
            if (img.Width > thumbnailWidth && img.Height > thumbnailHight)
            {
                var imgBi = img.Width / (double)img.Height;
                var newBi = oldWidth / (double)oldHeight;
                var flag = imgBi > newBi;
                if (flag)
                {
                    oldHeight = img.Height;
                    oldWidth = (int)(oldHeight * thumbnailWidth / (double)thumbnailHight);
                }
                else
                {
                    oldWidth = img.Width;
                    oldHeight = (int)(oldWidth * thumbnailHight / (double)thumbnailWidth);
                }
                if (oldWidth < 48 || oldHeight < 48)
                {
                    return null;
                }
            }
            // The source is drawn in one of four ways. If it is smaller on both sides, it is
            // centred unscaled (100×60 lands at 28,28). If it is at least as large on both sides,
            // a central region is cropped. If only the width is larger, a centred strip oldWidth
            // wide is taken at full height. Otherwise a centred band oldHeight tall is taken at
            // full width. The last three stretch the region to 156×117.
            var bitmap = new Bitmap(thumbnailWidth, thumbnailHight);
            using (var g = Graphics.FromImage(bitmap))
            {
                if (img.Width < oldWidth && img.Height < oldHeight)
                {
                    g.DrawImage(img, (oldWidth - img.Width)/2, (oldHeight - img.Height)/2);
                }
                else if (img.Width >= oldWidth && img.Height >= oldHeight)
                {
                    g.DrawImage(img, new Rectangle(0, 0, thumbnailWidth, thumbnailHight),
                                new Rectangle((img.Width - oldWidth)/2, (img.Height - oldHeight)/2, oldWidth, oldHeight),
                                GraphicsUnit.Pixel);
                }
                else if (img.Width > oldWidth && img.Height < oldHeight)
                {
                    g.DrawImage(img, new Rectangle(0, 0, thumbnailWidth, thumbnailHight),
                                new Rectangle((img.Width - oldWidth)/2, 0, oldWidth, img.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(img, new Rectangle(0, 0, thumbnailWidth, thumbnailHight),
                                new Rectangle(0, (img.Height - oldHeight)/2, img.Width, oldHeight), GraphicsUnit.Pixel);
                }
            }
            // The source image is released before saving, and only the new bitmap goes back to the
            // caller.
            img.Dispose();
            // A failed cache write is only printed to the console. The drawn bitmap is still
            // returned, and the next call will draw it again.
            try
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    var data = new byte[stream.Length];
                    stream.Seek(0, System.IO.SeekOrigin.Begin);
                    stream.Read(data, 0, (int)stream.Length);
                    new TNFileTools().WriteFileCreate(imagePath, data);
                }
            }
            catch (System.Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
            return bitmap;
        }

        /// <summary>
        /// 获取WEB视图需要的地址
        /// </summary>
        /// <returns></returns>
        public string GetSrcPath()
        {
            // An attachment with UploadFlag 1 is shown as the UnDownload.png placeholder from the
            // config thumbnail folder instead of its own content.
            if(UploadFlag == 1)
            {
                return string.Format("file:///{0}{1}",TNAppParam.ConfigThumbnailPath,"UnDownload.png").Replace("\\","/");
            }    
            if(IsImage)
            {
                return string.Format("file:///{0}{1}",TNAppParam.AttPath,Path).Replace("\\", "/");
            }
            var imagePath = string.Format("{0}{1}", TNAppParam.AttThumbnailPath, Path);
            // A non-image card is drawn only when its cache file is missing; later calls return
            // the cached file.
            if (!System.IO.File.Exists(imagePath))
            {
                using (var font = new System.Drawing.Font("Microsoft YaHei", (float)7.5, System.Drawing.FontStyle.Regular))
                {
                    try
                    {
                        // Skin variant 1 is the card background. A null result falls back to an
                        // image in the config thumbnail folder named by the numeric Type value.
                        using (var img = Framework.TNSkin.S.GetThumbnail(1, (int)Type))
                        {
                            if(img == null)
                            { 
                                return string.Format("file:///{0}{1}", TNAppParam.ConfigThumbnailPath, ((int)Type).ToString()).Replace("\\","/");
                            }
                            using (var g = System.Drawing.Graphics.FromImage(img))
                            {
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                // The name is drawn in a 139×28 box at (58,8). The size goes below
                                // it at (58,34) in blue, as Size/1024.0 formatted with "N" plus "
                                // KB", so 1536 bytes starts from 1.5.
                                g.DrawString(AttName, font, System.Drawing.Brushes.Black,
                                             new System.Drawing.Rectangle(58, 8, 139, 28),
                                             new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.DisplayFormatControl));
                                g.DrawString(string.Format("{0} KB", (Size/1024.0).ToString("N")), font,
                                             new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 153, 224)),
                                             new System.Drawing.Point(58, 34));
                                //使用GRAPH的Flush，将BITMAP在GRAPH里的数据保存到BITMAP
                                g.Flush();
                            }
                            // The cache file's parent folder is created if it is missing, so the
                            // save has a folder to write into.
                            var tmpdri = System.IO.Directory.GetParent(imagePath);
                            if (tmpdri != null && !tmpdri.Exists)
                            {
                                System.IO.Directory.CreateDirectory(tmpdri.FullName);
                            }
                            img.Save(imagePath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
                            img.Dispose();
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any drawing or save failure is printed, and the same numeric-type
                        // fallback URL is returned with no card cached.
                        Console.WriteLine(exception.Message);
                        return string.Format("file:///{0}{1}", TNAppParam.ConfigThumbnailPath, ((int)Type).ToString()).Replace("\\","/");
                    }
                }
            }
            return string.Format("file:///{0}", imagePath).Replace("\\","/");
        }
    }
}
