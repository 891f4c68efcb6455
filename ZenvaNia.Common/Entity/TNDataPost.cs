/*
 * Bundles a post URL, its URL parameter string and its body content, all given to the constructor
 * and kept in public, writable fields.
 */
namespace ZenvaNia.Common.Entity
{
    public class TNDataPost
    {
        public string PostUrl;
        public string UrlParam;
        public string Content;

        public TNDataPost(string postUrl, string urlParam, string content)
        {
            PostUrl = postUrl;
            UrlParam = urlParam;
            Content = content;
        }
    }
}
