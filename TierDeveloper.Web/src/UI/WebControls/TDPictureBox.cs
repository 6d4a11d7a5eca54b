/*
 * Renders an img tag whose URL points back at the same page with an extra query flag. When the
 * browser requests that URL, the control writes the stored bitmap as the whole response during
 * Init and ends the response. The bitmap is kept in session or application cache under a key built
 * from the session ID or a shared GUID, the control's UniqueID and the page type. Page code must
 * assign Bitmap on the page request so that the image exists when the follow-up request arrives.
 */
namespace TierDeveloper.Web.UI.WebControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    [ToolboxItem(false)]
    public class TDPictureBox : System.Web.UI.WebControls.Image
    {
        /// <summary>
        /// Holds the self-referencing URL that ImageControl_Init builds and Render copies into
        /// ImageUrl.
        /// </summary>
        protected string InnerImageUrl;
        private ImageType imageType;
        private Persistence persistenceType;

        [
        Browsable(true),
        Category("Data"),
        DefaultValue(typeof(ImageType), "Gif"),
        Description("Image Type")
        ]
        public ImageType ImageType
        {
            get
            {
                return imageType;
            }
            set
            {
                imageType = value;
            }
            
        }

        [
        Browsable(true),
        Category("Data"),
        DefaultValue(typeof(Persistence), "Cache"),
        Description("Cache or Session Persistence")
        ]
        public Persistence PersistenceType
        {
            get
            {
                return persistenceType;
            }
            set
            {
                persistenceType = value;
            }
                
        }

        /// <summary>
        /// Get and set must run with the same PersistenceType, because the two modes use different
        /// stores and different key prefixes.
        /// </summary>
        [Browsable(false)]
        public Bitmap Bitmap
        {
            get
            {
                if (PersistenceType == Persistence.Session)
                {
                    return (Bitmap)Context.Session[CreateUniqueIDString() + "Bitmap"];
                }
                else
                {
                    return (Bitmap)Context.Cache[CreateUniqueIDString() + "Bitmap"];
                }
            }
            set
            {
                if (PersistenceType == Persistence.Session)
                {
                    Context.Session[CreateUniqueIDString() + "Bitmap"] = value;
                }
                else
                {
                    Context.Cache[CreateUniqueIDString() + "Bitmap"] = value;
                }
            }
        }

        private string CreateUniqueIDString()
        {
            string uniqueStr = string.Empty;
            string idStr = string.Empty;

            // Session keys are per user, for example "__abc_img1_ASP.default_aspx_" for session
            // abc and control img1.
            if (PersistenceType == Persistence.Session)
            {
                uniqueStr = "__" + Context.Session.SessionID.ToString() + "_";
            }
            else
            {
                
                    // Cache mode uses one GUID shared by every user, created on first use and
                    // stored under "idStr". Cached bitmaps are therefore per control and page
                    // type, not per user.
                    object sharedId = Context.Cache["idStr"];
                    if (sharedId == null)
                    {
                        idStr = Guid.NewGuid().ToString();
                        sharedId = Context.Cache.Add("idStr", idStr, null,
                                       System.Web.Caching.Cache.NoAbsoluteExpiration,
                                       System.Web.Caching.Cache.NoSlidingExpiration,
                                       System.Web.Caching.CacheItemPriority.NotRemovable, null) ?? idStr;
                    }
                
                    uniqueStr = "__" + sharedId.ToString() + "_";
                
            }
            uniqueStr += UniqueID;
            uniqueStr += "_";
            uniqueStr += Page.ToString();
            uniqueStr += "_";

            return uniqueStr;

        }
        
        private void ImageControl_Init(EventArgs e)
        {
           HttpRequest Request = Context.Request;
           HttpResponse Response = Context.Response; 

           // Only the image request carries "ImageControl_<UniqueID>". For that request the page
           // output is replaced by the encoded bitmap, and Response.End stops the rest of the page
           // lifecycle.
           if (Request.Params["ImageControl_" + UniqueID] != null )
           {
                Response.Clear();
                System.Drawing.Bitmap image = Bitmap;
                if (image == null)
                {
                    Response.StatusCode = 404;
                }
                else if (ImageType == ImageType.Gif)
                {
                    Response.ContentType = "Image/Gif";
                    image.Save(Response.OutputStream,
                                 System.Drawing.Imaging.ImageFormat.Gif);
                }
                else
                {
                    Response.ContentType = "Image/Jpeg";
                    image.Save(Response.OutputStream,
                                 System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                Response.End();
            }
            // The flag is appended with "?" or "&" depending on whether a query already exists.
            // For example, "/p.aspx" becomes "/p.aspx?ImageControl_img1=1", and "/p.aspx?id=3"
            // becomes "/p.aspx?id=3&ImageControl_img1=1".
            string s = Request.Url.ToString();
            if (s.IndexOf("?") == -1)
                InnerImageUrl = s + "?ImageControl_" + UniqueID 
                                    + "=1";
            else
                InnerImageUrl = s + "&ImageControl_" + UniqueID 
                                    + "=1";
        }
        
        /// <summary>
        /// Serving the image during Init ends the response before later page events run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            ImageControl_Init(e);
        }
        
        protected override void Render(HtmlTextWriter output)
        {
            // Any ImageUrl set elsewhere is replaced on every render by the self URL.
            ImageUrl = InnerImageUrl;
            base.Render(output);
        }
        
    }
}
