/*
 * Builds a compiled HTML Help file from a tree of CHMNode items. Compile derives the project file
 * paths from OutPath and deletes any earlier CHM. It then writes the contents file, the index file
 * and the project file in that order, each through the shared mWriter field, and runs the hhc.exe
 * compiler on the project file. The recursive Nodes helpers walk the same nodeList tree, each
 * picking nodes by Success and NodeType. GetAllNodes flattens that tree in parent-first order.
 */
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Synotec.Common.CHM
{
    public class CHMDocument
    {
        /// <summary>
        /// Compile joins these names to OutPath, but CreateHhp writes the same three names into the
        /// project options as literal text, so a change here must be matched there.
        /// </summary>
        public const string HhpFile = "synotec.hhp";
        public const string HhcFile = "synotec.hhc";
        public const string HhkFile = "synotec.hhk";
        public const string ChmFile = "synotec.chm";

        private CHMNodeList nodeList = new CHMNodeList();

        public CHMNodeList Nodes
        {
            set { nodeList = value; }
            get { return nodeList; }
        }

        /// <summary>
        /// Compile's outer catch turns a missing executable at this path into a false result.
        /// </summary>
        private string mHhcExePath = @"C:\Program Files\HTML Help Workshop\hhc.exe";
        public string HhcExePath
        {
            get { return mHhcExePath; }
            set { mHhcExePath = value; }
        }

        /// <summary>
        /// Give the folder without a trailing separator, because Compile inserts a backslash; for
        /// example C:\out gives C:\out\synotec.hhp.
        /// </summary>
        private string mOutPath = "";
        public string OutPath
        {
            get { return mOutPath; }
            set { mOutPath = value; }
        }
        private string mDefaultPage = "";

        public string DefaultPage
        {
            get { return mDefaultPage; }
            set { mDefaultPage = value; }
        }
        private string mTitle = "";

        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        /// <summary>
        /// Compile fills this from the compiler's standard output; it keeps its earlier value when
        /// reading that output fails.
        /// </summary>
        private string mOutput = "";
	 
		public string OutputLog
		{
			get { return mOutput; }
			set { mOutput = value; }
		}

        /// <summary>
        /// Each Create method opens this writer, its recursive helper writes through it, and the
        /// Create method closes it, so the three Create methods must not overlap.
        /// </summary>
        private StreamWriter mWriter = null;
		/// <summary>
		/// Compile sets these before any Create method runs, and the Create methods open these
		/// paths directly.
		/// </summary>
		private string mHhpPath;
        private string mHhcPath;
        private string mHhkPath;

        public CHMDocument()
        {
        }

        /// <summary>
        /// 生成Hhp文件
        /// </summary>
        private void CreateHhp()
        {
            //流
            FileStream fs;
            fs = new FileStream(mHhpPath, FileMode.Create);

            Encoding encoding = Encoding.GetEncoding("GB2312");
            
            mWriter = new StreamWriter(fs, encoding);
            
            mWriter.WriteLine("[OPTIONS]");
            mWriter.WriteLine("Binary Index=No");
            mWriter.WriteLine("Compatibility=1.1 or later");
            mWriter.WriteLine("Compiled file=synotec.chm");
            mWriter.WriteLine("Contents file=synotec.hhc");
            mWriter.WriteLine("Index file=synotec.hhk");
            // DefaultPage and Title are written as given, so an empty value leaves that option
            // with nothing after the equals sign.
            mWriter.WriteLine("Default topic=" + DefaultPage);
            mWriter.WriteLine("Display compile progress=yes");
            mWriter.WriteLine("Language=0x804 中文(中国)");
            mWriter.WriteLine("Title=" + Title);
            mWriter.WriteLine();
            mWriter.WriteLine();
            mWriter.WriteLine("[FILES]");
            NodesHhp(nodeList);
            mWriter.WriteLine();
            mWriter.Close();          
        }

        /// <summary>
        /// Writes one Local path for each successful non-Att leaf, depth first. A node with
        /// children writes nothing itself and only its subtree is listed: a Note with two leaf
        /// children adds the two child paths but not its own.
        /// </summary>
        private void NodesHhp(CHMNodeList nodeList)
        {
            if (nodeList == null || nodeList.Count == 0) return;

            foreach (CHMNode node in nodeList)
            {
                if ((node.Success) && (node.NodeType != CHMNodeType.Att))
                {
                    if (node.Nodes.Count == 0)
                    {
                        mWriter.WriteLine(node.Local);
                    }
                    else
                    {
                        NodesHhp(node.Nodes);
                    }
                }
            }
        }

        /// <summary>
        /// 生成Hhc文件
        /// </summary>
        private void CreateHhc()
        {
            FileStream fs = new FileStream(mHhcPath, FileMode.Create);
            mWriter = new StreamWriter(fs, Encoding.GetEncoding("GB2312"));

            mWriter.WriteLine("<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\">");
            mWriter.WriteLine("<HTML>");
            mWriter.WriteLine("  <HEAD>");
            mWriter.WriteLine("  <meta name=\"GENERATOR\" content=\"Microsoft&reg; HTML Help Workshop 4.1\">");
            mWriter.WriteLine("  <!-- Sitemap 1.0 -->");
            mWriter.WriteLine("  </HEAD>");
            mWriter.WriteLine("  <BODY>");
            mWriter.WriteLine("    <OBJECT type=\"text/site properties\">");
            mWriter.WriteLine("        <param name=\"Window Styles\" value=\"0x237\">");
            mWriter.WriteLine("    </OBJECT>");
            NodesHhc(nodeList);
            mWriter.WriteLine("  </BODY>");
            mWriter.WriteLine("</HTML>");

            mWriter.Close();           
        }

        /// <summary>
        /// Each call emits one UL level and recurses for each Note node that has children, so
        /// nesting in the file follows nesting in the tree. Only successful Note nodes appear, and
        /// the subtree of any other node is left out.
        /// </summary>
        private void NodesHhc(CHMNodeList nodeList)
        {
            if (nodeList.Count == 0 || nodeList == null)
                return;

            mWriter.WriteLine("        <UL>");
            foreach (CHMNode node in nodeList)
            {
                if (node.Success && node.NodeType == CHMNodeType.Note)
                {               
                    // A node with children becomes a folder entry with no Local page, followed by
                    // its nested list.
                    if (node.Nodes.Count > 0)
                    {
                        mWriter.WriteLine("    <LI><OBJECT type=\"text/sitemap\">");
                        mWriter.WriteLine("            <param name=\"Name\" value=\"" + node.Name + "\">");
                        mWriter.WriteLine("            <param name=\"ImageNumber\" value=\"" + node.ImageNum + "\">");
                        mWriter.WriteLine("        </OBJECT>");
                        NodesHhc(node.Nodes);
                    }
                    else
                    {
                        // A leaf becomes a page entry that links its Local path.
                        mWriter.WriteLine("         <LI><OBJECT type=\"text/sitemap\">");
                        mWriter.WriteLine("                <param name=\"Name\" value=\"" + node.Name + "\">");
                        mWriter.WriteLine("                <param name=\"Local\" value=\"" + node.Local + "\">");
                        mWriter.WriteLine("                <param name=\"ImageNumber\" value=\"" + node.ImageNum + "\">");
                        mWriter.WriteLine("             </OBJECT>");
                    }
                }
            }
            mWriter.WriteLine("        </UL>");
        }

        /// <summary>
        /// 生成HhK文件
        /// </summary>
        private void CreateHhk()
        {
            FileStream fs = new FileStream(mHhkPath, FileMode.Create);
            mWriter = new StreamWriter(fs, Encoding.GetEncoding("GB2312"));

            mWriter.WriteLine("<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\">");
            mWriter.WriteLine("<HTML>");
            mWriter.WriteLine("    <HEAD>");
            mWriter.WriteLine("        <meta name=\"GENERATOR\" content=\"Microsoft&reg; HTML Help Workshop 4.1\">");
            mWriter.WriteLine("        <!-- Sitemap 1.0 -->");
            mWriter.WriteLine("    </HEAD>");
            mWriter.WriteLine("    <BODY>");
            mWriter.WriteLine("        <UL>");
            // Only the top level of nodeList is indexed; child nodes get no index entry.
            foreach (CHMNode node1 in nodeList)
            {
                if (node1.Success && node1.NodeType == CHMNodeType.Note)
                {
                    mWriter.WriteLine("	        <LI><OBJECT type=\"text/sitemap\">");
                    mWriter.WriteLine("	            <param name=\"Name\" value=\"" + node1.Name + "\">");
                    mWriter.WriteLine("             <param name=\"Local\" value=\"" + node1.Local + "\">");
                    mWriter.WriteLine("             </OBJECT>");
                }
               
            }
            mWriter.WriteLine("        </UL>");
            mWriter.WriteLine("    </BODY>");
            mWriter.WriteLine("</HTML>");
            mWriter.WriteLine();
            mWriter.Close();
        }


        #region 成员方法
        /// <summary>
        /// 编译另存路径文件
        /// </summary>
        /// <param name="wait">等待时间：大于等于0</param>
        /// <returns>如果编译成功返回 true， 失败可查看OutputLog输出日志</returns>
        public bool Compile(int wait)
        {
            // The Create methods read these fields, so they are assigned before any file is
            // written.
            mHhcPath = string.Format("{0}\\{1}", OutPath, HhcFile);
            mHhpPath = string.Format("{0}\\{1}", OutPath, HhpFile);
            mHhkPath = string.Format("{0}\\{1}", OutPath, HhkFile);
            string chmPath = string.Format("{0}\\{1}", OutPath, ChmFile);
            //删除已生成的chm文件
            try
            {
                
                // If the old CHM cannot be deleted, for example because another process is using
                // it, the call shows a message box and returns false before any project file is
                // written.
                if (File.Exists(chmPath))
                {
                    File.Delete(chmPath);
                }
            }
            catch( System.Exception ex )
            {
                System.Console.WriteLine( ex.Message);
                System.Windows.Forms.MessageBox.Show("文件正在被占用！");
                return false;
            }

            // The process is created outside the try so the finally block can release it even when
            // file writing or process start fails.
            Process process = new Process();
            try
            {
                CreateHhc();
                CreateHhk();
                CreateHhp();

                ProcessStartInfo startInfo = new ProcessStartInfo();
                //隐藏编译窗口
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.FileName = HhcExePath;
                //设置路径参数
                startInfo.Arguments = "\"" + mHhpPath + "\"";
                // Redirecting standard output requires shell execution to be off.
                startInfo.UseShellExecute = false;  //不启用shell启动进程
                startInfo.CreateNoWindow = true;    //不显示程序窗口
                startInfo.RedirectStandardOutput = true;    // 将标准输出（output）重定向

                process.StartInfo = startInfo;
                process.Start();
                // The output is read while the compiler runs, so a full pipe cannot stall it. The
                // wait is in milliseconds. If the compiler is still running when it ends, reading
                // the output blocks until the stream closes.
                System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
                process.WaitForExit(wait);

                try
                {
                    // A failed read surfaces here as an AggregateException from Result and is
                    // ignored, which leaves OutputLog unchanged.
                    this.OutputLog = output.Result;
                }
                catch (System.AggregateException)
                {
                }

                // ExitCode throws if the compiler has not exited yet, and the outer catch turns
                // that into false. An exit code of 0 returns false, and any other code falls
                // through to the true result.
                if (process.ExitCode == 0) 
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                // Close releases the process resources on every path, including the early returns.
                process.Close();
            }
            return true;
        }

        /// <summary>
        /// 获取所有节点
        /// 父节点在前，子节点再后
        /// </summary>
        /// <returns></returns>
        public CHMNodeList GetAllNodes()
        {
            // Example: a tree A(B(E), C), D yields A, B, E, C, D.
            CHMNodeList nodes = new CHMNodeList();
            InnerGetNodes(nodes, nodeList);
            return nodes;
        }

        /// <summary>
        /// Appends each node of list2 to list and then recurses into its children before moving to
        /// the next sibling. Every node is added, whatever its Success or NodeType.
        /// </summary>
        private void InnerGetNodes(CHMNodeList list, CHMNodeList list2)
        {
            foreach (CHMNode node in list2)
            {
                list.Add(node);
                //递归获取节点的内部节点
                InnerGetNodes(list, node.Nodes);
            }
        }
        #endregion
    }
}
