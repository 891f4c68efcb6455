/*
 * Handles the server's reply for each client sync phase. Each public Receive method reads the
 * reply held in shareParam.CurrentPhaseReceiveNetData and checks its RESULT code. It then writes
 * the outcome to the local store through the sync factory and to the shared TNSyncShareData. Text
 * replies first go through CheckNetData, which deserializes them into a dictionary;
 * DealwithReturnIsError, DealWithReturnIsnew, IsConflict or CheckLogin then read RESULT in their
 * own way. Most failures end up in SetShowMsgParam rather than being thrown. Handlers rely on the
 * sending side having left the command in PhaseTempData or an attachment in ExpandObject, and
 * leave results in fields such as IsRedo, IsSendEnd, CurrentSyncPhase and ConflictInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;

using ZenvaNia.SyncBase;
using ZenvaNia.Base;
using ZenvaNia.Base.Entity;
using ZenvaNia.Base.Tools;
using ZenvaNia.Local;
using ZenvaNia.Sync;
using Newtonsoft.Json.Linq;

namespace ZenvaNia.ComplexOperation.ComplexSync
{
	/// <summary>
	/// Stateless apart from its two tool fields, so one instance can serve every phase handler;
	/// every handler takes the socket client and the shared sync data, though none of them reads
	/// the socket client.
	/// </summary>
	public class TNSyncReceiver
	{
		/// <summary>
		/// Created with the instance; ReceiveRegMsg re-creates it if it has been set to null, while
		/// the attachment download handler uses it directly.
		/// </summary>
		private TNFileTools     fileTools = new TNFileTools();

		/// <summary>
		/// Stays null until CheckNetData or the attachment data handler creates it, so a handler
		/// must pass one of those before it calls syncFactory.
		/// </summary>
		private TNSyncFactory     syncFactory;

		
		//第一阶段获取的	
		
		public void ReceiveCheckUsername( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			// The tip list is positional: RESULT 1 selects the first tip, and any other non-zero
			// RESULT falls back to the server's own message, as decided in DealwithReturnIsError.
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$用户名已被使用" );

			//处理接收数据  只判断成功和失败
			DealwithReturnIsError( shareParam , lsTip );
		}
		/// <summary>
		/// Only success or failure matters here; the boolean from DealwithReturnIsError is ignored
		/// because nothing follows it.
		/// </summary>
		public void ReceiveCheckEmail( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$邮箱已被其他人使用" );

			//处理接收数据  只判断成功和失败
			DealwithReturnIsError( shareParam, lsTip );
		}

		/// <summary>
		/// On success the new password is taken from the command sent for this phase, not from the
		/// reply, which is only checked for its RESULT.
		/// </summary>
		public void ReceiveChangePassword( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$旧密码不正确" );

			//处理接收数据  只判断成功和失败
			if ( !this.DealwithReturnIsError( shareParam , lsTip ) )
				return;

			// PhaseTempData must still hold the TNCmd_CHANGE_PWD that was sent; any other object
			// or null makes the as-cast yield null and stops with a logic-error message.
			TNCmd_CHANGE_PWD       obParam = shareParam.PhaseTempData as TNCmd_CHANGE_PWD;
			if ( obParam == null )
			{
				shareParam.SetShowMsgParam( "$ReceiveChangePassword:逻辑错误" );
				return;
			}

			//返回成功 修改用户密码在本地用户
			try
			{
				// The local database is updated before the in-memory user, so if SetPassword
				// throws, UserCurrent keeps the old password and still matches the stored record.
				this.syncFactory.GetISyncUser().SetPassword( obParam.USERNAME , obParam.NEWPWD );
				shareParam.UserCurrent.Password = obParam.NEWPWD;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		public void ReceiveChangeEmail( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			// Three tips map to RESULT 1, 2 and 3 in order; for example RESULT 3 shows the third
			// tip, while RESULT 4 shows the server's message instead.
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$密码不正确" );
			lsTip.Add( "$邮箱已被其他人使用" );
			lsTip.Add( "$邮箱已验证" );
			//处理接收数据  只判断成功和失败
			if ( !this.DealwithReturnIsError( shareParam , lsTip ) )
				return;

			TNCmd_CHANGE_EMAIL       obParam = shareParam.PhaseTempData as TNCmd_CHANGE_EMAIL;
			if ( obParam == null )
			{
				shareParam.SetShowMsgParam( "$ReceiveChangeEmail:逻辑错误" );
				return;
			}

			//返回成功 修改用户邮箱在本地用户
			try
			{
				// Same order as the password change: database first, then UserCurrent.UserEmail,
				// so a TNException leaves memory untouched.
				this.syncFactory.GetISyncUser().SetEmail( obParam.USERNAME , obParam.EMAIL );
				shareParam.UserCurrent.UserEmail = obParam.EMAIL;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		public void ReceiveForgetPwd( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$用户名不存在" );

			//处理接收数据  只判断成功和失败
			DealwithReturnIsError( shareParam , lsTip );
		}
		
		//第二阶段获取的
		public void ReceiveApp_RegMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			// Both tips count as failure: RESULT 1 or 2 makes DealwithReturnIsError return false
			// and show the tip; only RESULT 0 is success.
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$当前应用程序版本过低，您必须升级才可以继续使用!" );
			lsTip.Add( "$行客记事有新版本发布，您可以升级!" );

			//处理接收数据  只判断成功和失败
			DealwithReturnIsError( shareParam , lsTip );
		}
		
		//第三阶段获取的
		public void ReceiveRegMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			// Registration reply: RESULT 1 or 2 shows a tip; on RESULT 0 the new account, its
			// default folder and some starter data are built locally and the user is logged in.
			List<string>       lsTip = new List<string>();
			lsTip.Add( "$注册失败：用户名已被其他人使用" );
			lsTip.Add( "$注册失败：Email已被其他人使用" );

			//处理接收数据  只判断成功和失败
			Dictionary<string , object>       dicNetDataAll; //全部数据集合
			// The overload with an out dictionary is used so the ids in the reply can be read
			// after the success check.
			if ( !DealwithReturnIsError( shareParam , lsTip , out dicNetDataAll ) )
				return;
			string            strRevision;
			string            strUserId;
			string            strDefaultCatId;
			long              lRevision;
			long              lUserId;
			long              lDefaultCatId;
			// REVISION, USER_ID and DEFAULT_CAT_ID must all be present and numeric; a missing key
			// throws KeyNotFoundException and a bad number FormatException, and neither is caught
			// by the TNException handler below.
			strRevision = dicNetDataAll["REVISION"].ToString().Trim();
			strUserId = dicNetDataAll["USER_ID"].ToString().Trim();
			strDefaultCatId = dicNetDataAll["DEFAULT_CAT_ID"].ToString().Trim();
			lRevision = long.Parse( strRevision );
			lUserId = long.Parse( strUserId );
			lDefaultCatId = long.Parse( strDefaultCatId );

			// Username, password, nickname, email and default folder name come from the TNCmd_REG
			// sent earlier, since the reply is only read for the ids and revision.
			TNCmd_REG       oldCommand = shareParam.PhaseTempData as TNCmd_REG;
			if ( oldCommand == null )
			{
				shareParam.SetShowMsgParam( "系统逻辑错误" );
				return;
			}

			//返回成功  设置本地User 和 Cat
			TNDataUser       obUser = new TNDataUser();
			obUser.Username = oldCommand.USERNAME;
			obUser.Password = oldCommand.PASSWORD;
			obUser.Nickname = oldCommand.NICKNAME;
			obUser.UserEmail = oldCommand.EMAIL;
			obUser.Revision = lRevision;
			obUser.UserId = lUserId;
			// The server has already assigned ids, so the user is stored as synchronized with the
			// reply's revision, and SyncRevision is set to -1.
			obUser.State = ESyncState.Synchronized;
			obUser.SyncRevision = -1;
			obUser.Status = (int)UserSeverStatus.toverify;
			obUser.EmailVerify = (int)TNEnum.EmailVerify.NOT;

			// The default category gets the server's DEFAULT_CAT_ID and the same revision as the
			// user.
			TNDataCategory       obCat = new TNDataCategory();
			obCat.CatName = oldCommand.DEFAULT_CAT;
			obCat.UserLocalId = obUser.UserLocalId;
			obCat.CatId = lDefaultCatId;
			obCat.Revision = lRevision;
			obCat.Trash = (int)TrashState.cancel;
			obCat.State = ESyncState.Synchronized;

			try
			{
				//添加默认用户和文件夹
				this.syncFactory.GetISyncUser().AddUser( obUser , obCat );

				// DefaultCatLocalId is read from obCat only after AddUser has run, so it carries
				// whatever local id that call left on the category.
				obUser.UserCatList.Add( obCat );

				//保存在用户信息中
				obUser.DefaultCatLocalId = obCat.CatLocalId;

				//创建3个文件夹
				TNFactory       fac = new TNFactory();

				TNDataCategory       newCat = new TNDataCategory();
				newCat.CatName = "生活";
				newCat.UserLocalId = obUser.UserLocalId;
				fac.GetICategory().AddCategory( newCat );
				obUser.UserCatList.Add( newCat );

				newCat = new TNDataCategory();
				newCat.UserLocalId = obUser.UserLocalId;
				newCat.CatName = "娱乐";
				fac.GetICategory().AddCategory( newCat );
				obUser.UserCatList.Add( newCat );

				newCat = new TNDataCategory();
				newCat.UserLocalId = obUser.UserLocalId;
				newCat.CatName = "便笺";
				fac.GetICategory().AddCategory( newCat );
				obUser.UserCatList.Add( newCat );

				//创建3个标签
				TNDataTag       tag = new TNDataTag();
				tag.TagName = "重要";
				tag.UserLocalId = obUser.UserLocalId;
				fac.GetITag().AddTag( tag );
				obUser.UserTagList.Add( tag );

				tag = new TNDataTag();
				tag.UserLocalId = obUser.UserLocalId;
				tag.TagName = "待办";
				fac.GetITag().AddTag( tag );
				obUser.UserTagList.Add( tag );

				tag = new TNDataTag();
				tag.UserLocalId = obUser.UserLocalId;
				tag.TagName = "好用的软件";
				fac.GetITag().AddTag( tag );
				obUser.UserTagList.Add( tag );

				//添加欢迎文档
				TNDataNote       firstNote = new TNDataNote(true);
				firstNote.BelongCat = obCat;
				firstNote.UserLocalId = obUser.UserLocalId;
				firstNote.Title = "从今天起，告别总是满世界找东西的日子";
				if ( this.fileTools == null )
					this.fileTools = new TNFileTools();
				byte[]       data = this.fileTools.ReadFile( TNAppParam.FirstNoteFile );
				// When ReadFile returns null, Content keeps the TNDataNote default and the MD5
				// below is taken of that value.
				if ( data != null )
					firstNote.Content = Encoding.UTF8.GetString( data );
				firstNote.ContentDigest = TNDataConverter.GetMD5String( firstNote.Content );
				fac.GetINote().AddNote( firstNote );
				// The welcome note is kept on the user's ExpandObject for later use.
				obUser.ExpandObject = firstNote;

				//关联标签
				fac.GetINoteTag().AddNotaTag( firstNote , tag );

				//登陆
				shareParam.UserCurrent = obUser;

				// UserCurrent is replaced and the new-user flag set only after every insert has
				// succeeded; a TNException from any step leaves the previous UserCurrent in place.
				TNAppParam.UserSetting.FlagNewUser = true;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		//LoginForm
		public void ReceiveLoginMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//检查是否登陆
			Dictionary<string , object>       dicNetData;
			// Login from the login form only validates: CheckLogin shows the error and, on a wrong
			// password, resets the stored password; nothing else is written.
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//获取数据 并解析
			this.CheckLogin( shareParam , dicNetData );
		}

		//[OTHER]MainForm
		public void ReceiveOther_LoginMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//检查是否登陆
			Dictionary<string , object>       dicNetData;
			// Login from the main form: after CheckLogin succeeds, the local user is added or
			// refreshed from USERNAME, EMAIL and USER_ID in the reply.
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;


			//获取数据 并解析
			if ( !this.CheckLogin( shareParam , dicNetData ) )
				return;

			//构造User对象
			TNDataUser       tnUser = new TNDataUser();
			tnUser.Username = dicNetData["USERNAME"].ToString().Trim();//username
			// The password is not read from the reply; the one already held in UserCurrent is
			// reused, so UserCurrent must be non-null here.
			tnUser.Password = shareParam.UserCurrent.Password;//password  使用内存中的用户密码
			tnUser.UserEmail = dicNetData["EMAIL"].ToString().Trim();//email
			tnUser.Nickname = "";//nickname
			tnUser.Revision = -1;
			tnUser.State = ESyncState.Synchronized;
			tnUser.UserId = long.Parse(dicNetData["USER_ID"].ToString().Trim());
			tnUser.SyncRevision = -1;
			tnUser.Status = (int)UserSeverStatus.toverify;
			tnUser.EmailVerify = (int)TNEnum.EmailVerify.NOT;

			//构造Cat对象
			TNDataCategory       tnCat = new TNDataCategory();
			// Defaults of -1 and a fixed folder name apply when the reply lacks the DEFAULT_CAT
			// fields.
			tnCat.Revision = -1;
			tnCat.CatName = "我的文件夹";
			tnCat.CatId = -1;
			tnCat.State = ESyncState.Synchronized;
			tnCat.Trash = (int)TrashState.cancel;

			//取最新的
			if (dicNetData.ContainsKey("DEFAULT_CAT_ID"))
				long.TryParse(dicNetData["DEFAULT_CAT_ID"].ToString().Trim(), out tnCat.CatId);
			if (dicNetData.ContainsKey("DEFAULT_CAT_NAME"))
				tnCat.CatName = dicNetData["DEFAULT_CAT_NAME"].ToString().Trim();

			try
			{
				TNFactory       fac = new TNFactory();

				//是否存在该用户
				bool flag = fac.GetIUser().CheckExist(tnUser);
				if (flag == false)
					//不存在得添加
					this.syncFactory.GetISyncUser().AddUser(tnUser, tnCat);
				else
					//存在得设置密码
					this.syncFactory.GetISyncUser().SetPassword(tnUser.Username, tnUser.Password);

				//登陆成功
				shareParam.UserCurrent.UserCatList = fac.GetICategory().GetTrueCategoryList(
				tnUser.UserLocalId);
				if (shareParam.UserCurrent.UserCatList == null)
					shareParam.UserCurrent.UserCatList = new List<TNDataCategory>();

				//更新ShareParam且设置设置文档修改打包需要的文件夹信息UserCurrent
				shareParam.UserCurrent.UserLocalId = tnUser.UserLocalId;
				shareParam.UserCurrent.UserId = tnUser.UserId;
				shareParam.UserCurrent.Password = tnUser.Password;
				shareParam.UserCurrent.Username = tnUser.Username;
				shareParam.UserCurrent.Revision = tnUser.Revision;
				shareParam.UserCurrent.State = ESyncState.Synchronized;

			}
			catch (TNException e)
			{
				shareParam.SetShowMsgParam(e.ShowMsg ,  e );
			}
		}

		/// <summary>
		/// IsOver is set whether or not the logout reply reports success, so the session ends
		/// either way.
		/// </summary>
		public void ReceiveLogoutMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//处理接收数据  只判断成功和失败
			this.DealwithReturnIsError( shareParam , null );

			//传送关闭客户端消息
			shareParam.IsOver = true;
		}

		/// <summary>
		/// The reply gives the server TAG_ID and REVISION for a tag created locally; the local
		/// record is the one named by CurrentSyncLocalId.
		/// </summary>
		public void ReceiveADD_TAGMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			Dictionary<string , object>       dicNetData;
			if ( !this.DealwithReturnIsError( shareParam , null , out dicNetData ) )
				return;

			//获取数据 并解析
			string            strRevision = dicNetData["REVISION"].ToString().Trim();
			string            strTagId = dicNetData["TAG_ID"].ToString().Trim();
			long              lRevision;
			long              lTagId;
			// long.Parse throws on a missing or non-numeric value; only TNException is caught
			// below, so such input escapes this handler.
			lRevision = long.Parse( strRevision );
			lTagId = long.Parse( strTagId );

			//构造对象
			TNDataTag       tag = new TNDataTag();
			// Only id, server id, revision and state are filled; AddNewTag gets this partial tag
			// plus the current user.
			tag.TagLocalId = shareParam.CurrentSyncLocalId;
			tag.TagId = lTagId;
			tag.Revision = lRevision;
			tag.State = ESyncState.Synchronized;

			//更新本地信息
			try
			{
				this.syncFactory.GetISyncTag().AddNewTag( tag , shareParam.UserCurrent );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// Same flow as ADD_TAG, for a category: CAT_ID and REVISION are applied to the category
		/// named by CurrentSyncLocalId.
		/// </summary>
		public void ReceiveADD_CATMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			Dictionary<string , object>       dicNetData;
			if ( !this.DealwithReturnIsError( shareParam , null , out dicNetData ) )
				return;

			//获取数据 并解析
			string            strRevision = dicNetData["REVISION"].ToString().Trim();
			string            strCatId = dicNetData["CAT_ID"].ToString().Trim();
			long              lRevision;
			long              lCatId;
			lRevision = long.Parse( strRevision );
			lCatId = long.Parse( strCatId );

			//构造对象
			TNDataCategory       cat = new TNDataCategory();
			cat.CatLocalId = shareParam.CurrentSyncLocalId;
			cat.CatId = lCatId;
			cat.Revision = lRevision;
			cat.State = ESyncState.Synchronized;

			//更新本地信息
			try
			{
				this.syncFactory.GetISyncCategory().AddNewCat( cat , shareParam.UserCurrent );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// The reply gives the server NOTE_ID and, in ATT_IDS, the server ids of the note's
		/// attachments.
		/// </summary>
		public void ReceiveADD_NOTEMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			Dictionary<string , object>       dicNetData;
			if ( !this.DealwithReturnIsError( shareParam , null , out dicNetData ) )
				return;

			//获取数据 并解析
			string            strNoteId = dicNetData["NOTE_ID"].ToString().Trim();
			// The ATT_IDS key must exist, since the dictionary indexer throws on a missing key; a
			// non-array value or an empty array yields an empty list, and ids are kept as strings
			// in reply order.
			JArray       jarray= dicNetData["ATT_IDS"] as JArray ;
			ArrayList      lsAtts = new ArrayList();
			if (jarray != null && jarray.Count > 0)
			{
				for (int i = 0; i < jarray.Count; i++)
				{ 
					lsAtts.Add(jarray[i].ToString());
				}

			}
			// NOTE_ID is parsed as an int and the same value is passed to both the note and
			// attachment setters.
			int              lNoteId = int.Parse( strNoteId );

			//更新本地信息
			try
			{
				// The note id is set before the attachment ids; if SetNoteId throws, SetAttId is
				// not called.
				this.syncFactory.GetISyncNote().SetNoteId(lNoteId ,shareParam.CurrentSyncLocalId);
				this.syncFactory.GetISyncAttachment().SetAttId(lNoteId, lsAtts);
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		/// <summary>
		/// Category update reply: the RESULT code decides whether the local category takes the
		/// server's new revision or is marked for a redo.
		/// </summary>
		public void ReceiveUpdate_CatMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//通讯对象
			TNCmd_UPDATE_CAT       udpCat = shareParam.PhaseTempData as TNCmd_UPDATE_CAT;
			if ( udpCat == null )
			{
				shareParam.SetShowMsgParam( "业务逻辑错误！" );
				return;
			}

			//分析网络数据正确与否
			//0 没有冲突 1 要求按客户端更新 2 要求按服务端更新 3 该文档不存在
			int              result = int.Parse( dicNetData["RESULT"].ToString().Trim() );
			// Any RESULT other than the four known codes shows the server's MESSAGE and changes
			// nothing; a non-numeric RESULT throws from int.Parse.
			if ( !( result == (int)TNEnum.ReceiveUpdateCatResult.noerror || result == (int)TNEnum.ReceiveUpdateCatResult.asclient ||
			        result == (int)TNEnum.ReceiveUpdateCatResult.asserver || result == (int)TNEnum.ReceiveUpdateCatResult.notexist ) )
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}

			//构造对象
			TNDataCategory       cat = new TNDataCategory();
			cat.CatLocalId = shareParam.CurrentSyncLocalId;
			cat.Revision = udpCat.REVISION;
			cat.State = ESyncState.Synchronized;

			// Only noerror takes REVISION from the reply; every other accepted code sets
			// RedoInfo.IsRedo.
			if ( result == (int)TNEnum.ReceiveUpdateCatResult.noerror )
			{
				//如果没有冲突得到新Revision
				cat.Revision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
			}
			else
			{
				//如果有冲突继续进行传送次数算法
				shareParam.RedoInfo.IsRedo = true;

				// For notexist the handler stops after setting IsRedo, so neither the database nor
				// the in-memory list is updated.
				if ( result == (int)TNEnum.ReceiveUpdateCatResult.notexist )
				{
					//如果服务器端文档不存在
					return;
				}

				//如果有冲突等于初始Revision
				shareParam.UserCurrent.Revision = 1;
				// For the two conflict codes both the user's and the category's revision are reset
				// to 1 before saving.
				cat.Revision = 1;
			}


			//更新本地信息
			try
			{
				// PhaseTempData is overwritten with the int RESULT so that FinishUpdate_Cat can
				// read it through shareParam; the command object is no longer available after
				// this.
				shareParam.PhaseTempData = result;
				this.syncFactory.GetISyncCategory().FinishUpdate_Cat( cat , shareParam );

				//如果成功 （包括第三个参数也整体更新为Revision）
				foreach ( TNDataCategory item in shareParam.UserCurrent.UserCatList )
				{
					if ( item.CatLocalId == cat.CatLocalId )
					{
						item.State = ESyncState.Synchronized;
						item.Revision = cat.Revision;
						break;
					}
				}
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		/// <summary>
		/// Same flow as the category update, but a conflict resets only the tag's revision to 1 and
		/// leaves the user's revision alone.
		/// </summary>
		public void ReceiveUpdate_TagMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//通讯对象
			TNCmd_UPDATE_TAG       udpTag = shareParam.PhaseTempData as TNCmd_UPDATE_TAG;
			if ( udpTag == null )
			{
				shareParam.SetShowMsgParam( "业务逻辑错误！" );
				return;
			}

			//分析网络数据正确与否
			//0 没有冲突 1 要求按客户端更新 2 要求按服务端更新 3 该文档不存在
			int              result = int.Parse( dicNetData["RESULT"].ToString().Trim() );
			// The tag reply is checked against the category result codes, so both replies share
			// the same four accepted values.
			if ( !( result == (int)TNEnum.ReceiveUpdateCatResult.noerror || result == (int)TNEnum.ReceiveUpdateCatResult.asclient ||
				    result == (int)TNEnum.ReceiveUpdateCatResult.asserver || result == (int)TNEnum.ReceiveUpdateCatResult.notexist ) )
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}

			//构造对象
			TNDataTag       tag = new TNDataTag();
			tag.TagLocalId = shareParam.CurrentSyncLocalId;
			tag.Revision = udpTag.REVISION;
			tag.State = ESyncState.Synchronized;

			if ( result == (int)TNEnum.ReceiveUpdateCatResult.noerror )
			{
				//如果没有冲突得到新Revision
				tag.Revision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
			}
			else
			{
				//如果有冲突继续进行传送次数算法
				shareParam.RedoInfo.IsRedo = true;

				if ( result == (int)TNEnum.ReceiveUpdateCatResult.notexist )
				{
					//如果服务器端文档不存在
					return;
				}

				//如果有冲突等于（备份用的信息)
				tag.Revision = 1;
			}


			//更新本地信息
			try
			{
				// As in the category case, PhaseTempData now carries the RESULT code into
				// FinishUpdate_Tag.
				shareParam.PhaseTempData = result;
				this.syncFactory.GetISyncTag().FinishUpdate_Tag( tag , shareParam );

				//如果成功 （包括第三个参数也整体更新为Revision）
				foreach ( TNDataTag item in shareParam.UserCurrent.UserTagList )
				{
					if ( item.TagLocalId == tag.TagLocalId )
					{
						item.State = ESyncState.Synchronized;
						item.Revision = tag.Revision;
						break;
					}
				}
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// User update reply: RESULT 0 or 1 is accepted; anything else shows the server's MESSAGE.
		/// </summary>
		public void ReceiveUpdate_UserMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;


			//分析网络数据正确与否 得到服务器和客户端版本
			int              result = int.Parse( dicNetData["RESULT"].ToString().Trim() );
			if ( result > 1 || result < 0 )//0 :成功 1,冲突 2失败
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}

			TNDataUser       tnUser = new TNDataUser();
			tnUser.UserLocalId = shareParam.UserCurrent.UserLocalId;
			tnUser.State = ESyncState.Synchronized;

			//如果冲突 就放弃了
			if ( result == (int)TNEnum.ReceiveSycnUpdateUser.asclient )
			{
				shareParam.RedoInfo.IsRedo = true;
				tnUser.Revision = 0;
			}
			else if ( result == (int)TNEnum.ReceiveSycnUpdateUser.noerror )
			{
				tnUser.Revision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
			}

			//更新本地信息
			try
			{
				this.syncFactory.GetISyncUser().FinishUpdate_User( tnUser );
				// UserCurrent is updated only after FinishUpdate_User returns, so memory and
				// database stay in step on failure.
				shareParam.UserCurrent.Revision = tnUser.Revision;
				shareParam.UserCurrent.State = ESyncState.Synchronized;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// Note pre-upload reply: after the conflict check, REQUEST_CONTENT decides how many phases
		/// to advance.
		/// </summary>
		public void ReceiveUpdate_Note_PrepareMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//解析返回数据的解析
			if ( this.IsConflict( shareParam , dicNetData ) )
			{
				//把信息保存在shareParam的ConflictInfo类中
				return;
			}

			//无冲突解析
			int              result = -1;
			// TryParse writes 0 when the text is not a number, so a non-numeric REQUEST_CONTENT
			// behaves like 0.
			int.TryParse( dicNetData["REQUEST_CONTENT"].ToString().Trim() , out result );

			//保证（单层的时候正确执行不多也不少）；
			if ( result == 0 )
			{
				// REQUEST_CONTENT 0 moves to the next phase; any other value, such as 1, moves two
				// phases ahead and skips the next one.
				shareParam.CurrentSyncPhase++;
			}
			else
			{
				shareParam.CurrentSyncPhase += 2;
			}
		}

		/// <summary>
		/// The phase is set to 14 before any check, so it stays 14 even when the reply is invalid
		/// or reports a conflict.
		/// </summary>
		public void ReceiveUpdate_NoteMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//向环境设置传送文档的结束标记
			shareParam.CurrentSyncPhase = 14;

			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//解析返回数据的解析
			if ( this.IsConflict( shareParam , dicNetData ) )
			{
				//把信息保存在shareParam的ConflictInfo类中
				return;
			}

			//解析反馈信息
			long              lRevision = -1;
			// REVISION must be present, since the indexer throws on a missing key; a non-numeric
			// value becomes 0 through TryParse.
			long.TryParse( dicNetData["REVISION"].ToString().Trim() , out lRevision );//Revision

			//无冲突更新本地数据库
			try
			{
				this.syncFactory.GetISyncNote().FinishUpdate_Note( shareParam.CurrentSyncLocalId , lRevision );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		/// <summary>
		/// Note-tag update reply: RESULT 0 saves the server revision, RESULT 1 also passes the
		/// server's tag ids and requests a redo.
		/// </summary>
		public void ReceiveUpdate_Note_TagMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;


			//分析网络数据正确与否 得到服务器和客户端版本
			int              result = -1;
			// A non-numeric RESULT parses to 0 and follows the success path.
			int.TryParse( dicNetData["RESULT"].ToString().Trim() , out result );
			if ( result > 1 || result < 0 )//0 :成功 1,冲突 2失败
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}

			// REVISION is read with long.Parse, so it must be present and numeric even when the
			// result is a conflict.
			long              lRevision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
			long              lUsrLocalId = shareParam.UserCurrent.UserLocalId;
			long              lCurNoteLocalId = shareParam.CurrentSyncLocalId;
			ArrayList         lsTagIds = null;

			//如果冲突更合并记事本标签表的TagId
			if ( result == 1 )
			{
				// lsTagIds stays null on success and also when TAG_IDS is missing or empty, so
				// FinishUpdate_Note_Tag cannot tell those cases apart.
				if ( dicNetData.ContainsKey( "TAG_IDS" ) )
				{
					JArray    jarray = dicNetData["TAG_IDS"] as JArray;
					if (jarray != null && jarray.Count > 0)
					{
						lsTagIds = new ArrayList();
						for (int i = 0; i < jarray.Count; i++)
						{
							lsTagIds.Add(jarray[i].ToString());
						}

					}
				
				}
				shareParam.RedoInfo.IsRedo = true;
			}

			//更新本地信息
			try
			{
				this.syncFactory.GetISyncNoteTag().FinishUpdate_Note_Tag( lRevision , lCurNoteLocalId , lsTagIds );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		/// <summary>
		/// Same flow as the note-tag update, for the note's attachments and their ATT_IDS.
		/// </summary>
		public void ReceiveUpdate_Note_AttMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;


			//分析网络数据正确与否 得到服务器和客户端版本
			int              result = -1;
			int.TryParse( dicNetData["RESULT"].ToString().Trim() , out result );
			if ( result > 1 || result < 0 )//0 :成功 1,冲突 2失败
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}

			long              lRevision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
			long              lUsrLocalId = shareParam.UserCurrent.UserLocalId;
			long              lCurNoteLocalId = shareParam.CurrentSyncLocalId;
			ArrayList         lsAttIds = null;

			//如果冲突更合并记事本附件表的AttId
			if ( result == 1 )
			{
				// lsAttIds is null unless RESULT is 1 and ATT_IDS is a non-empty array.
				if ( dicNetData.ContainsKey( "ATT_IDS" ) )
				{
					JArray jarray = dicNetData["ATT_IDS"] as JArray;
					if (jarray != null && jarray.Count > 0)
					{
						lsAttIds = new ArrayList();
						for (int i = 0; i < jarray.Count; i++)
						{
							lsAttIds.Add(jarray[i].ToString());
						}

					}
				}
				shareParam.RedoInfo.IsRedo = true;
			}

			//更新本地信息
			try
			{
				this.syncFactory.GetISyncAttachment().FinishUpdate_Note_Att( lRevision , lCurNoteLocalId , lsAttIds );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// Category download: DealWithReturnIsnew returns true when there is nothing to apply
		/// (already up to date, bad data or an unexpected code), so true means stop.
		/// </summary>
		public void ReceiveSync_CatMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( this.DealWithReturnIsnew( shareParam , out dicNetData ) )//0之前都是异常
				return;

			try
			{
				string       strRevision = dicNetData["REVISION"].ToString().Trim();
				long         lRevision = long.Parse( strRevision );

				// Every category in CATS gets the single REVISION from the reply; a missing or
				// empty array ends the handler before anything is saved.
				JArray       cats = dicNetData["CATS"] as JArray ;

				if ( cats == null || cats.Count == 0 )
				{
					//如果没有cats 那么 什么都不做
					return;
				}

				List<TNDataCategory>       lsNetDataCat = new List<TNDataCategory>();
				TNDataCategory       netDataCat = null;

				//开始取数据
				foreach ( JToken item in cats )
				{
					netDataCat = new TNDataCategory();
					// Each item needs CAT_ID, CAT_NAME and TRASH; a missing one makes the indexer
					// return null and ToString throw, which the general Exception catch turns into
					// a message with nothing saved.
					netDataCat.CatId = long.Parse( (item["CAT_ID"]).ToString().Trim() );
					netDataCat.CatName = (item["CAT_NAME"]).ToString().Trim();
					netDataCat.Trash = int.Parse( (item["TRASH"]).ToString().Trim() );
					netDataCat.State = ESyncState.Synchronized;
					netDataCat.Revision = lRevision;
					netDataCat.UserLocalId = shareParam.UserCurrent.UserLocalId;
					lsNetDataCat.Add( netDataCat );
				}

				//保存到本地
				this.syncFactory.GetISyncCategory().Sync_CategoryList( lsNetDataCat , shareParam );

				//文档下载需要刷新
				shareParam.UIInfo.IsRefreshLeftList = true;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
			catch ( Exception ex )
			{
				shareParam.SetShowMsgParam( ex.Message , ex );
			}
		}

		/// <summary>
		/// Same flow as the category download, applied to TAGS with TAG_ID, TAG_NAME and TRASH.
		/// </summary>
		public void ReceiveSync_TagMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( this.DealWithReturnIsnew( shareParam , out dicNetData ) )
				return;

			try
			{
				string       strRevision = dicNetData["REVISION"].ToString().Trim();
				long         lRevision = long.Parse( strRevision );

				JArray       tags = dicNetData["TAGS"] as JArray ;

				if ( tags == null || tags.Count == 0 )
				{
					//如果没有tags 那么 什么都不做
					return;
				}

				List<TNDataTag>       lsNetDataTag = new List<TNDataTag>();
				TNDataTag       netDataTag = null;

				//开始取数据
				foreach ( JToken item in tags )
				{
					netDataTag = new TNDataTag();
					netDataTag.TagId = long.Parse( (item["TAG_ID"]).ToString().Trim() );
					netDataTag.TagName = (item["TAG_NAME"]).ToString().Trim();
					netDataTag.Trash = int.Parse( (item["TRASH"]).ToString().Trim() );
					netDataTag.State = ESyncState.Synchronized;
					netDataTag.Revision = lRevision;
					netDataTag.UserLocalId = shareParam.UserCurrent.UserLocalId;
					lsNetDataTag.Add( netDataTag );
				}

				//保存到本地
				this.syncFactory.GetISyncTag().Sync_TagList( lsNetDataTag , shareParam );

				//文档下载需要刷新
				shareParam.UIInfo.IsRefreshLeftList = true;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
			catch ( Exception ex )
			{
				shareParam.SetShowMsgParam( ex.Message , ex );
			}
		}

		/// <summary>
		/// User download: nickname, email, revision and verification status from the reply are
		/// stored, then copied into UserCurrent.
		/// </summary>
		public void ReceiveSync_UserMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( this.DealWithReturnIsnew( shareParam , out dicNetData ) )
				return;

			TNDataUser       tnUser = new TNDataUser();
			tnUser.UserId = shareParam.UserCurrent.UserId;
			tnUser.UserLocalId = shareParam.UserCurrent.UserLocalId;
			tnUser.Nickname = dicNetData["NICKNAME"].ToString().Trim();//设置可能更新昵称
			tnUser.Revision = long.Parse( dicNetData["REVISION"].ToString().Trim() );//revision
			tnUser.State = ESyncState.Synchronized;
			tnUser.UserEmail = dicNetData["EMAIL"].ToString().Trim();//email

			// A missing STATUS sets EmailVerify to -1, while a non-numeric one becomes 0 through
			// TryParse.
			if ( dicNetData.ContainsKey( "STATUS" ) )
				int.TryParse( dicNetData["STATUS"].ToString().Trim() , out tnUser.EmailVerify );
			else
				tnUser.EmailVerify = -1;

			// DEFAULT_CAT_ID is passed as the raw reply value in ExpandObject for FinishSync_User
			// to use; the key must be present.
			tnUser.ExpandObject = dicNetData["DEFAULT_CAT_ID"] ;

			try
			{
				this.syncFactory.GetISyncUser().FinishSync_User( tnUser );
				shareParam.UserCurrent.Nickname = tnUser.Nickname;
				shareParam.UserCurrent.Revision = tnUser.Revision;
				shareParam.UserCurrent.UserEmail = tnUser.UserEmail;
				shareParam.UserCurrent.State = ESyncState.Synchronized;
				// Status and DefaultCatLocalId are not set on tnUser in this handler, so
				// UserCurrent receives whatever FinishSync_User leaves in them.
				shareParam.UserCurrent.Status = tnUser.Status;
				shareParam.UserCurrent.EmailVerify = tnUser.EmailVerify;
				shareParam.UserCurrent.DefaultCatLocalId = tnUser.DefaultCatLocalId;
				shareParam.UIInfo.IsRefreshUserInfo = true;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// Note list download: stores the reply's revision and the list of changed note ids for the
		/// following per-note phases.
		/// </summary>
		public void ReceiveSync_NoteMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( this.DealWithReturnIsnew( shareParam , out dicNetData ) )//0之前都是异常
				return;

			// REVISION is optional here: missing keeps -1, non-numeric becomes 0.
			long              lRevision = -1;
			if ( dicNetData.ContainsKey( "REVISION" ) )
				long.TryParse( dicNetData["REVISION"].ToString().Trim() , out lRevision );

			//存储当前Revision
			shareParam.CurrentSyncNoteRevision = lRevision;

			// NOTE_IDS must exist as a key; a non-array or empty value gives an empty list rather
			// than an error.
			JArray       noteIds = dicNetData["NOTE_IDS"] as JArray ;

			ArrayList         lsDNetData = new ArrayList();
			if (noteIds != null && noteIds.Count > 0)
			{
				for (int i = 0; i < noteIds.Count; i++)
				{
					lsDNetData.Add(noteIds[i].ToString());
				}

			}

			//环境设置反馈
			shareParam.ExpandObject = lsDNetData;

			//保存到本地
			try
			{
				this.syncFactory.GetISyncNote().FinishSync_Note( shareParam.UserCurrent.UserLocalId , lsDNetData , lRevision );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		/// <summary>
		/// Single note download: applies one server note, with its tags and attachments, to the
		/// local note named by CurrentSyncLocalId.
		/// </summary>
		public void ReceiveSync_Note_By_IDMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( this.DealWithReturnIsnew( shareParam , out dicNetData ) )//0之前都是异常
			{
				//发生异常之后 仍然设置Revision
				try
				{
					// When the reply is not applied, the note still gets the revision stored by
					// the note list phase, so that list revision is recorded for this note anyway.
					this.syncFactory.GetISyncNote().RepairRevision( shareParam.CurrentSyncLocalId ,
					                                                shareParam.CurrentSyncNoteRevision );
				}
				catch ( TNException tnEx )
				{
					shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
				}
				return;
			}


			//分析网络数据
			try
			{
				// The local id and server id come from the shared sync data; the reply fills in
				// the rest when it carries the note body.
				TNDataNote       oldNote = new TNDataNote();
				oldNote.UserLocalId = shareParam.UserCurrent.UserLocalId;

				//获取数据 并解析
				long             lRevision = long.Parse( dicNetData["REVISION"].ToString().Trim() );
				oldNote.NoteLocalId = shareParam.CurrentSyncLocalId;
				oldNote.NoteId = shareParam.CurrentSyncId;
				oldNote.Revision = lRevision;

				// The CAT_ID key decides the case: with it, every note field below is required;
				// without it, BelongCat is null and only id, revision, tags and attachments are
				// passed on.
				if ( dicNetData.ContainsKey( "CAT_ID" ) )
				{
					oldNote.NoteId = long.Parse( dicNetData["NOTE_ID"].ToString().Trim() );
					oldNote.Trash = int.Parse( dicNetData["TRASH"].ToString().Trim() );
					oldNote.BelongCat = new TNDataCategory();
					oldNote.BelongCat.CatId = long.Parse( dicNetData["CAT_ID"].ToString().Trim() );
					if ( !dicNetData.ContainsKey( "TITLE" ) )
						oldNote.Title = null;
					else
						oldNote.Title = dicNetData["TITLE"].ToString().Trim();
					// Content and its digest are taken as a pair: if either key is missing, both
					// are set to null.
					if ( !dicNetData.ContainsKey( "CONTENT" ) || !dicNetData.ContainsKey( "CONTENT_DIGEST" ) )
					{
						oldNote.Content = null;
						oldNote.ContentDigest = null;
					}
					else
					{
						oldNote.Content = dicNetData["CONTENT"].ToString().Trim();
						oldNote.ContentDigest = dicNetData["CONTENT_DIGEST"].ToString().Trim();
					}
					oldNote.Client = dicNetData["CLIENT"].ToString().Trim();
					oldNote.Source = dicNetData["SOURCE"].ToString().Trim();
					// Times arrive as tick counts and are converted with TNTimeConverter; each of
					// these keys must be present and numeric.
					oldNote.CreateTime = TNTimeConverter.TicksToDateTime( long.Parse( dicNetData["CREATE_TIME"].ToString().Trim() ) );
					oldNote.LastUpdate = TNTimeConverter.TicksToDateTime( long.Parse( dicNetData["LAST_UPDATE"].ToString().Trim() ) );
					oldNote.LastAccess = TNTimeConverter.TicksToDateTime( long.Parse( dicNetData["LAST_ACCESS"].ToString().Trim() ) );
					oldNote.AccessTimes = int.Parse( dicNetData["ACCESS_TIMES"].ToString().Trim() );
					oldNote.State = ESyncState.Synchronized;
				}
				else
				{
					//HoldCat
					oldNote.BelongCat = null;
				}

				// A missing TAGS key sets NoteTagList to null, while a present but empty array
				// leaves NoteTagList as constructed.
				if ( dicNetData.ContainsKey( "TAGS" ) )
				{
					JArray      tags = dicNetData["TAGS"] as JArray;

					if (tags != null && tags.Count > 0)
					{
						List<TNDataTag> lsTags = new List<TNDataTag>();
						TNDataTag netDataTag = null;
						//开始取数据
						foreach (JToken item in tags)
						{
							netDataTag = new TNDataTag();
							netDataTag.TagId = long.Parse((item["TAG_ID"]).ToString().Trim());
							netDataTag.Trash = int.Parse((item["TRASH"]).ToString().Trim());
							// Tags carry only server id and trash flag, and take the note's
							// revision.
							netDataTag.Revision = lRevision;
							netDataTag.State = ESyncState.Synchronized;
							lsTags.Add(netDataTag);
						}
						if (lsTags.Count != 0)
							oldNote.NoteTagList = lsTags;
					}
				}
				else
				{
					oldNote.NoteTagList = null;
				}

				// Attachments follow the same rule as tags: a missing ATTS key gives null, and an
				// empty array leaves the default list.
				if ( dicNetData.ContainsKey( "ATTS" ) )
				{
					JArray       atts = dicNetData["ATTS"] as JArray;

					if (atts != null && atts.Count > 0)
					{
						List<TNDataAttachment> lsAtts = new List<TNDataAttachment>();
						TNDataAttachment newData = null;
						//开始取数据
						foreach (JToken item in atts)
						{
							newData = new TNDataAttachment();
							newData.AttId = long.Parse((item["ATT_ID"]).ToString().Trim());
							newData.AttName = (item["ATT_NAME"]).ToString().Trim();
							newData.Type = (EAttExtension)int.Parse((item["TYPE"]).ToString().Trim());
							newData.Trash = int.Parse((item["TRASH"]).ToString().Trim());
							newData.Revision = lRevision;
							newData.Size = int.Parse((item["SIZE"]).ToString().Trim());
							newData.CreateTime = TNTimeConverter.TicksToDateTime(long.Parse((item["CREATE_TIME"]).ToString().Trim()));
							newData.LastAccess = TNTimeConverter.TicksToDateTime(long.Parse((item["LAST_ACCESS"]).ToString().Trim()));
							newData.Digest = (item["DIGEST"]).ToString().Trim();
							newData.AccessTimes = int.Parse((item["ACCESS_TIMES"]).ToString().Trim());
							newData.State = ESyncState.Synchronized;
							newData.ServerUploadFlag = 0;
							// The field is set to 0 first, and TryParse also writes 0 on a
							// non-numeric value, so a bad SERVER_UPLOAD_FLAG ends as 0; a missing
							// key still throws through ToString on null.
							int.TryParse((item["SERVER_UPLOAD_FLAG"]).ToString().Trim(), out newData.ServerUploadFlag);
							lsAtts.Add(newData);
						}
						if (lsAtts.Count > 0)
							oldNote.NoteAttList = lsAtts;
					}
				}
				else
				{
					oldNote.NoteAttList = null;
				}

				//保存到本地
				this.syncFactory.GetISyncNote().Sync_Note_By_Id( oldNote , ref shareParam.RedoInfo.IsRedo );

				//文档下载需要刷新
				shareParam.UIInfo.IsRefreshNoteList = true;
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
			catch ( Exception ex )
			{
				shareParam.SetShowMsgParam( ex.Message , ex );
			}
		}

		/// <summary>
		/// Attachment upload reply: RESULT 0 or 1 is accepted; one code marks the attachment clean
		/// as deleted on the server, the other stores the server's upload size and moves on to the
		/// file phase.
		/// </summary>
		public void ReceiveUpload_AttMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//分析网络数据正确与否 得到服务器状态
			int              result = -1;
			int.TryParse( dicNetData["RESULT"].ToString().Trim() , out result );
			if ( result > 1 || result < 0 )//0 :成功 1,删除 2,继续 3失败
			{
				shareParam.SetShowMsgParam( dicNetData["MESSAGE"].ToString().Trim() );
				return;
			}


			if ( result == (int)TNEnum.SyncAttFlag.DEL )
			{
				//如果是删除操作
				try
				{
					// The attachment is identified by CurrentSyncId; its revision is -1 unless
					// REVISION is present, and both flags are set to CLEAN.
					TNDataAttachment       tnAtt = new TNDataAttachment();
					tnAtt.AttId = shareParam.CurrentSyncId;
					tnAtt.Revision = -1;
					tnAtt.DownloadSize = 0;
					if ( dicNetData.ContainsKey( "REVISION" ) )
						long.TryParse( dicNetData["REVISION"].ToString().Trim() , out tnAtt.Revision );
					tnAtt.UploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
					tnAtt.ServerUploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
					this.syncFactory.GetISyncAttachment().SetAttachmentParam( tnAtt );
				}
				catch ( TNException tnEx )
				{
					shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
				}
			}
			else
			{
				//如果是继续上传转移到下一个阶段保证建节点传输数据
				if ( dicNetData.ContainsKey( "UPLOAD_SIZE" ) )
				{
					long       uploadSize = 0;
					// shareParam.ExpandObject must hold the TNDataAttachment being uploaded; any
					// other object makes the as-cast null and the assignment throw.
					long.TryParse( dicNetData["UPLOAD_SIZE"].ToString().Trim() , out uploadSize );
					( shareParam.ExpandObject as TNDataAttachment ).ExpandObject = uploadSize;
				}

				//shareParam.ExpandObject保存了TNDataAttachment对象
				shareParam.CurrentSyncPhase++;
			}
		}

		/// <summary>
		/// Reply to one chunk of attachment data: stores the server's revision and upload progress,
		/// and ends the upload once the whole file is on the server.
		/// </summary>
		public void ReceiveUpload_Att_FileMsg( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//获取数据 并解析
			Dictionary<string , object>       dicNetData;
			if ( !this.CheckNetData( shareParam , out dicNetData ) )
				return;

			//分析网络数据正确与否 得到服务器状态
			//0:成功  1:已经删除 2:删除
			int              result = -1;
			int.TryParse( dicNetData["RESULT"].ToString().Trim() , out result );
			// Only NORMAL continues; any other code shows the whole reply dictionary as the
			// message.
			if ( result != (int)TNEnum.SyncAttFlag.NORMAL )
			{
				shareParam.SetShowMsgParam( dicNetData );
				return;
			}

			//获取网络数据
			long       lRevision = -1;
			if ( dicNetData.ContainsKey( "REVISION" ) )
				long.TryParse( dicNetData["REVISION"].ToString().Trim() , out lRevision );
			long       lUploadSize = 0;
			if ( dicNetData.ContainsKey( "UPLOAD_SIZE" ) )
				long.TryParse( dicNetData["UPLOAD_SIZE"].ToString().Trim() , out lUploadSize );

			//设置本地信息 首先从测试距离中获取需要更新的信息
			TNDataAttachment       tnAtt = new TNDataAttachment();
			tnAtt.AttId = shareParam.CurrentSyncId;
			tnAtt.Revision = lRevision;
			tnAtt.DownloadSize = 0;
			tnAtt.UploadFlag = -1;
			tnAtt.ServerUploadFlag = -1;

			try
			{
				//如果全部上传
				if ( lUploadSize >= ( shareParam.ExpandObject as TNDataAttachment ).Size )
				{
					//修改上传状态
					tnAtt.UploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
					tnAtt.ServerUploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
				}

				//修改本地数据库
				this.syncFactory.GetISyncAttachment().SetAttachmentParam( tnAtt );

				//保存上传量
				( shareParam.ExpandObject as TNDataAttachment ).ExpandObject = lUploadSize;

				//如果全部上传结束	
				if ( lUploadSize >= ( shareParam.ExpandObject as TNDataAttachment ).Size )
				{
					//发送结束标志
					shareParam.IsSendEnd = true;
					//附件正常
					( shareParam.ExpandObject as TNDataAttachment ).UploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
					( shareParam.ExpandObject as TNDataAttachment ).ServerUploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
				}
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}

		/// <summary>
		/// Receives attachment file data by appending each chunk to a cache file, then checks the
		/// finished file's MD5 against the expected digest.
		/// </summary>
		public void ReceiveSync_Att_Data_By_Id( TNSocketClient socketClient , TNSyncShareData shareParam )
		{
			//ExpandObject保存了tnAtt对象
			TNDataAttachment       tnAtt = shareParam.ExpandObject as TNDataAttachment;
			// The attachment must already be in ExpandObject; this handler throws instead of
			// reporting through SetShowMsgParam.
			if ( tnAtt == null )
				throw new TNException( "ReceiveSync_Att_Data_By_Id 逻辑错误!" , null , "SyncReceiveMsg" , "Client" );


			//该对象没有被copy所以ExpandObject依然存在


			//开始读取接受数据
			if ( shareParam.CurrentPhaseReceiveNetData.Type != (int)TNEnum.NetDataType.FILE )
			{
				//只处理错误信息
				Dictionary<string , object>       dicNetData;
				if ( !this.CheckNetData( shareParam , out dicNetData ) )
					return;

				//分析网络数据正确与否
				int              result = -999;
				if ( dicNetData.ContainsKey( "RESULT" ) )
					int.TryParse( dicNetData["RESULT"].ToString().Trim() , out result );

				StringBuilder       sb = new StringBuilder();

				foreach ( string item in dicNetData.Keys )
				{
					sb.AppendFormat( " key - {0} : value - {1} \r\n" , item , (dicNetData[item]).ToString() );
				}

				shareParam.SetShowMsgParam( sb.ToString() );
				return;
			}


			// IsReceiveEnd is set before the write, so it holds for each chunk whatever the write
			// outcome.
			shareParam.IsReceiveEnd = true;


			//如果没有建立链接和其它数据库操作准备 
			if ( this.syncFactory == null )
				this.syncFactory = new TNSyncFactory();

			//缓存文件目录
			string            strTempFilePath = string.Format( "{0}{1}" , TNAppParam.AttPath , tnAtt.Path );

			//更新默认属性
			tnAtt.DownloadSize = tnAtt.DownloadSize + ( shareParam.CurrentPhaseReceiveNetData.Data ).Length;
			tnAtt.UploadFlag = (int)TNEnum.AttSolveFlag.DIRTY;
			tnAtt.ServerUploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;

			//将网络数据写入到指定文件
			if ( !this.fileTools.WriteFileAppend( strTempFilePath , shareParam.CurrentPhaseReceiveNetData.Data ) )
			{
				//失败将会造成Size不统一
				tnAtt.DownloadSize = 0;
				this.fileTools.DelFile( strTempFilePath );
			}


			//更新本地数据库内容
			try
			{
				// More bytes than Size, for example 6000 of 5000, means the cache file is not
				// usable, so it is deleted and the size reset.
				if ( tnAtt.DownloadSize > tnAtt.Size )
				{
					//说明文件写崩了....
					tnAtt.DownloadSize = 0;
					this.fileTools.DelFile( strTempFilePath );
				}
				else if ( tnAtt.DownloadSize == tnAtt.Size )
				{
					string            strMD5 = TNDataConverter.GetFileMD5String( strTempFilePath );
					// Only a full-size file whose MD5 equals Digest is marked CLEAN and ends
					// sending; a mismatch deletes the file, resets the size and logs an error.
					if ( strMD5 == tnAtt.Digest )
					{
						//结束符
						tnAtt.UploadFlag = (int)TNEnum.AttSolveFlag.CLEAN;
						//需要设置
						shareParam.IsSendEnd = true;
					}
					else
					{
						tnAtt.DownloadSize = 0;
						this.fileTools.DelFile( strTempFilePath );
						new TNUtils().WriteLog( "Att: MD5 不统一" , ELogType.Error );
					}
				}
				// The attachment state is saved in every case, including after a reset, so the
				// stored DownloadSize matches the cache file.
				this.syncFactory.GetISyncAttachment().SetAttachmentParam( tnAtt );
			}
			catch ( TNException tnEx )
			{
				shareParam.SetShowMsgParam( tnEx.ShowMsg , tnEx );
			}
		}
		
		
		
		
		//获取网络数据
		private bool CheckNetData(TNSyncShareData shareParam, out Dictionary<string, object> dic)
		{
			//如果不是文字类型则是没有请求
			if (shareParam.CurrentPhaseReceiveNetData.Type != (int)TNEnum.NetDataType.TEXT)
			{
				// Only TEXT replies carry a dictionary; any other type stops with a logic-error
				// message and a null dictionary.
				shareParam.SetShowMsgParam("系统逻辑错误");
				dic = null;
				return false;
			}

			// IsReceiveEnd is set before deserializing, so it holds even when the data turns out
			// to be invalid.
			shareParam.IsReceiveEnd = true;

			//如果没有建立链接和其它数据库操作准备 
			if (this.syncFactory == null)
				this.syncFactory = new TNSyncFactory();

			// The result is cast to a dictionary; a null result shows an invalid-data message and
			// returns false.
			dic = (Dictionary<string, object>)TNDataConverter.Deserialize(
				shareParam.CurrentPhaseReceiveNetData.Data);
			if (dic == null)
			{
				shareParam.SetShowMsgParam("接收到不合法数据");
				return false;
			}
			return true;
		}

		//检查是否冲突
		private bool IsConflict(TNSyncShareData shareParam, Dictionary<string, object> dic)
		{
			//获取请求数据
			long lCurrentSyncId = shareParam.CurrentSyncId;
			// Returns true for a conflict and for any other error, false only for NOERROR; RESULT
			// is read with int.Parse, so a non-numeric value throws.
			long lCurrentLocalId = shareParam.CurrentSyncLocalId;

			//分析网络数据正确与否 得到服务器和客户端版本
			int result = int.Parse(dic["RESULT"].ToString().Trim());
			if (result == (int)TNEnum.ReceiveSyncUpdateNote.CONFLICT)
			{
				//如果冲突激活冲突处理窗口
				shareParam.ConflictInfo.IsConflict = true;
				shareParam.ConflictInfo.NoteLocalIdA = lCurrentLocalId;
				shareParam.ConflictInfo.ConflictId = lCurrentSyncId;
				// ConflictContent starts at Init and is replaced when CONFLICT_CONTENT is sent; a
				// non-numeric value becomes 0.
				shareParam.ConflictInfo.ConflictContent = (int)ConflictContent.Init;//初始
				if (dic.ContainsKey("CONFLICT_CONTENT"))
					//仅标题冲突 / 仅内容冲突 正文被覆盖
					int.TryParse(dic["CONFLICT_CONTENT"].ToString().Trim(), out shareParam.ConflictInfo.ConflictContent);
				shareParam.ConflictInfo.SolveMethod = (int)ConflictSolve.AosSelect; //选择解决
				// BackPhase keeps the current phase so handling can resume there after the
				// conflict is resolved.
				shareParam.ConflictInfo.BackPhase = shareParam.CurrentSyncPhase;
				//前阶段处理处理冲突

				return true;
			}

			if (result != (int)TNEnum.ReceiveSyncUpdateNote.NOERROR)
			{
				//如果有错误抛出异常
				shareParam.SetShowMsgParam(dic);
				return true;
			}
			return false;
		}

		//检查用户是否登陆
		private bool CheckLogin(TNSyncShareData shareParam, Dictionary<string, object> dic)
		{
			//分析网络数据正确与否
			int result = -1;
			// Every RESULT other than SUCCESS returns false after showing a message; a non-numeric
			// RESULT becomes 0 through TryParse.
			int.TryParse(dic["RESULT"].ToString().Trim(), out result);

			if (result != (int)TNEnum.OtherLoginMsg.SUCCESS)
			{
				//有返回错误
				if (result == (int)TNEnum.OtherLoginMsg.USERNAME_NOTEXIST)
					shareParam.SetShowMsgParam("$登录失败：用户名不存在");
				else if (result == (int)TNEnum.OtherLoginMsg.PASSWORD_WRONG)//密码不正确只能自动化登录
				{
					shareParam.SetShowMsgParam("$登录服务器失败：密码不正确");

					try
					{
						// On a wrong password, the stored and in-memory passwords become the MD5
						// of an empty string; UserCurrent and its Username must be non-null.
						string strEmpty = TNDataConverter.GetMD5String("");

						//如果该用户服务器使用密码正确，要重置为空....(必然不同调用TNDataConverter.GetMD5String(""))
						this.syncFactory.GetISyncUser().SetPassword(
							shareParam.UserCurrent.Username.Trim(), strEmpty);

						//设置内存中的用户密码对象
						shareParam.UserCurrent.Password = strEmpty;
					}
					catch (TNException e)
					{
						shareParam.SetShowMsgParam("清空密码失败", e);
					}
				}
				else
					shareParam.SetShowMsgParam(dic["MESSAGE"].ToString().Trim());
				return false;
			}
			return true;
		}

		//获取是否成功
		private bool DealwithReturnIsError( TNSyncShareData shareParam, List<string> lsTip , out Dictionary<string, object> dic)
		{
			//获取数据 并解析
			if ( !this.CheckNetData( shareParam, out dic ) )
				return false;

			//请求应用成功
			//0成功的请求
			int result = -1;
			// RESULT 0 is success; a non-numeric RESULT becomes 0 through TryParse and is also
			// treated as success.
			int.TryParse(dic["RESULT"].ToString().Trim(), out result);
			if (result != 0)
			{
				//不为0的情况传递提示到主线程进行显示(有明确说明的)
				if (lsTip != null && result > 0 && result <= lsTip.Count)
					shareParam.SetShowMsgParam((lsTip[result - 1]));
				else
					//没有明确说明的传递出网络信息
					shareParam.SetShowMsgParam((dic));
				return false;
			}
			return true;
		}
		/// <summary>
		/// Convenience form for callers that only need the success flag and not the parsed reply.
		/// </summary>
		private bool DealwithReturnIsError(TNSyncShareData shareParam, List<string> lsTip)
		{
			//获取数据 并解析
			Dictionary<string, object> dic;
			return DealwithReturnIsError(shareParam, lsTip, out dic);
		}

		//获取是否客户端最新
		private bool DealWithReturnIsnew(TNSyncShareData shareParam, out Dictionary<string, object> dic)
		{
			//获取数据 并解析
			if (!this.CheckNetData(shareParam, out dic))
				return true;

			//请求应用成功
			//1,已经是最新的;
			//0,不是最新的
			int result = int.Parse(dic["RESULT"].ToString().Trim());
			// true means the caller should stop: the reply is unreadable, the data is already
			// current, or RESULT lies outside the no..yes range, which also shows MESSAGE; only no
			// returns false.
			if (result == (int)TNEnum.ReceiveSyncIsnew.yes)
			{
				//更新已经是最新的
				return true;
			}
			else if (result < (int)TNEnum.ReceiveSyncIsnew.no || result >(int)TNEnum.ReceiveSyncIsnew.yes)
			{
				//不被期许的值
				shareParam.SetShowMsgParam(dic["MESSAGE"].ToString());
				return true;
			}
			return false;
		}
		
		
	}
}
