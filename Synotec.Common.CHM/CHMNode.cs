/*
 * Holds one entry of the help tree: its page path, display name, image number, keywords, type, and
 * a Success flag that decides whether CHMDocument writes it. Children live in Nodes, which has no
 * setter, so callers add to the list that each node creates.
 */
namespace Synotec.Common.CHM
{
    public class CHMNode
    {
       
		private string mLocal;
		public string Local
		{
			set { mLocal = value; }
			get { return mLocal; }
		}
		private string mName;

		public string Name
		{
			set { mName = value; }
			get { return mName; }
		}

		private string mImageNum;

		public string ImageNum
		{
			set { mImageNum = value; }
			get { return mImageNum; }
		}
		private string mKeyWords;

		public string KeyWords
		{
			set { mKeyWords = value; }
			get { return mKeyWords; }
		}
		private CHMNodeType mNodeType;

		public CHMNodeType NodeType
		{
			set { mNodeType = value; }
			get { return mNodeType; }
		}

		private bool mSuccess;

		public bool Success
		{
			set { mSuccess = value; }
			get { return mSuccess; }
		}

        private CHMNodeList mNodes = new CHMNodeList();

        public CHMNodeList Nodes
        {
            get
            {
                return mNodes;
            }
        }
    }
}
