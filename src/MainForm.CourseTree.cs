/*
 * Builds the course tree from an encrypted course list and opens the courseware a user picks.
 * refreshTreeview makes sure the list file exists, reads it, and adds a node for each listed
 * course whose id is in CourseNumList. Each course gets a child per media item, or one child per
 * category with its media beneath it. Nodes whose files are not on disk are painted LightGray, and
 * the mouse handler reads that colour to choose between playing an item and offering to download
 * it. A left click on a courseware node writes a temp copy of the file, then PlayCourseware picks
 * a viewer from the node's icon index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using AxWMPLib;
using PdfiumViewer;
using Newtonsoft.Json.Linq;
using System.Windows.Forms.VisualStyles;
using System.Net;

namespace CoursePlayer
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// 刷新课程列表
		/// </summary>
		private void refreshTreeview()
		{
			// Everything is rebuilt from scratch on each call, so node colours and tags always
			// reflect the disk state at the time of the refresh.
			treeViewCourses.Nodes.Clear();
			treeViewCourses.ShowNodeToolTips = true;
			
			//先删除多余的空目录
			try
			{
				// Failures here only show a message; the rebuild goes on either way.
				ToolFunctions.DeleteEmptyFiles(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses");
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			
			if (!CommonConst.IS_TRIAL)
			{
				string strNewJson = "courses.json";
				
				// In full mode a missing courses.json opens the curriculum center first; the read
				// below expects the file to exist afterwards.
				if(!File.Exists(System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "\\Courses\\" + strNewJson))
				{
					StartupCurriculumCenter(true);
				}
			}
			else
			{
				string newjson_path = "courses_trial.json";
				string url = "http://files.example/Courses";
				// The download address is cut at its last "Courses" segment and the trial file
				// name is appended to what remains.
				int index=url.LastIndexOf("Courses");
				url=url.Substring(0,index);
				
				if(newjson_path != "")
				{
					url = url + "/" + newjson_path;
				}
				else
				{
					return;
				}
				
				string jsonFilePath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "\\Courses\\" + newjson_path;
				string localDir = System.IO.Path.GetDirectoryName(jsonFilePath);
				
				if (!System.IO.Directory.Exists(localDir))
				{
					System.IO.Directory.CreateDirectory(localDir);
				}
				// When offline no download is tried, and whatever trial file is already on disk is
				// used.
				if (!IsOffline)
				{
					WebClient wc = new WebClient();

					try
					{
						wc.Headers.Add("Cache-Control", "no-cache");
						wc.Headers.Add("Pragma", "no-cache");
						// The downloaded file is encrypted in place right away, so the file on
						// disk is always in the form the Decrypt calls below expect.
						wc.DownloadFile(new Uri(url.ToLower()), jsonFilePath);
						
						string encrypt_trial = EncryptStringHelper.Encrypt(File.ReadAllText("Courses/" + "courses_trial.json"),"YOUR_PASSWORD");
						File.WriteAllText("Courses/" + "courses_trial.json", encrypt_trial);
					}
					catch (Exception)
					{
						// A failed download is only reported; the code still goes on to read any
						// local copy.
						MessageBox.Show("'courses_trial.json'"+GlobalResource.GetString("文件获取失败！"), GlobalResource.GetString("提示"));
					}
				}
				
				try
				{
					// In trial mode the allowed course ids are exactly the top-level keys of the
					// trial file, so every course in it passes the CourseNumList check below.
					JObject content_json = JObject.Parse(EncryptStringHelper.Decrypt(File.ReadAllText("Courses/" + "courses_trial.json"),"YOUR_PASSWORD"));
					foreach (var p in content_json.Properties())
					{
						CourseNumList.Add(p.Name);
					}
				}
				catch (Exception)
				{
					MessageBox.Show("'courses_trial.json'"+GlobalResource.GetString("文件读取时发生了错误！"), GlobalResource.GetString("提示"));
				}
			}
			
			
			try{
				// Full mode reads courses.json and trial mode reads courses_trial.json, both
				// through the same decryption.
				string jsonContent = EncryptStringHelper.Decrypt(!CommonConst.IS_TRIAL? File.ReadAllText("Courses/" + "courses.json"):File.ReadAllText("Courses/" + "courses_trial.json"),"YOUR_PASSWORD");
				treeViewCourses.Nodes.Clear();
				
				// Each top-level key is a course id and its value holds that course's fields.
				foreach (KeyValuePair<string, JToken> item in JObject.Parse(jsonContent))
				{
					string course_id = item.Key;
					JToken course_content = item.Value;
					// These keys are required. An exception anywhere in this loop jumps to the
					// outer catch, which ends the whole rebuild; nodes already added stay in the
					// tree.
					string _name = course_content["name"].Value<string>();
					string _image = course_content["image"].Value<string>();
					string _company = course_content["company"].Value<string>();
					string _desc = course_content["desc"].Value<string>();
					string _author = course_content["author"].Value<string>();
					string _date = course_content["date"].Value<string>();
					// The PDF flags are kept as strings and default to "false"; PlayCourseware
					// later compares them with "TRUE", ignoring case.
					string pdf_enable_save = course_content["pdf_enable_save"] != null ? course_content["pdf_enable_save"].Value<string>() : "false";
					string pdf_enable_print = course_content["pdf_enable_print"] != null ? course_content["pdf_enable_print"].Value<string>() : "false";
					string pdf_watermark = course_content["pdf_watermark"] != null ? course_content["pdf_watermark"].Value<string>() : "";
					string official_page = course_content["official_page"] != null ? course_content["official_page"].Value<string>() : "";
					string teacher_page = course_content["teacher_page"] != null ? course_content["teacher_page"].Value<string>() : "";
					
					JObject attr = course_content["attr"].Value<JObject>();
					int a0 = attr["a0"].Value<int>();
					int a1 = attr["a1"].Value<int>();
					
					List<string> procategory = new List<string>();
					List<string> subcategory = new List<string>();
					
					// In the category object each property name is a category key and its value is
					// the label shown on the category node. Both lists share one index.
					if (course_content["category"] != null)
					{
						JObject category = course_content["category"].Value<JObject>();
						
						foreach (JProperty jp in category.Properties())
						{
							procategory.Add(jp.Name);
							subcategory.Add(jp.Value.ToString());
						}
					}
					List<Media> medialist = new List<Media>();
					
					JArray mediaArray = course_content["media"].Value<JArray>();
					
					foreach (JToken jt in mediaArray)
					{
						JObject content = (JObject)jt;
						string media_title = content["title"].Value<string>();
						string media_image = content["image"].Value<string>();
						string media_file = content["file"].Value<string>();
						string media_type = content["type"].Value<string>();
						var media_category = "";
						
						// A media item with no category of its own falls into the first category
						// key, so in a categorised course it always lands somewhere.
						if(content["category"] != null)
						{
							media_category = content["category"].Value<string>();
						}
						else if( procategory.Count != 0)
						{
							media_category = procategory[0];
						}
						
						var media_piclist = "";
						
						if(content["piclistfiles"] != null)
						{
							media_piclist = content["piclistfiles"].Value<string>();
						}
						else if(procategory.Count != 0)
						{
							media_piclist = "";
						}
						
						Media media1 = new Media(media_title, media_image, media_file, media_type, media_category, media_piclist);
						medialist.Add(media1);
					}
					// A course gets a node only if its id is in CourseNumList, and it gets one
					// node per matching entry, so an id listed twice yields two course nodes.
					for(int i = 0; i < CourseNumList.Count; i ++)
					{
						if((CourseNumList[i]).Equals(course_id))
						{
							Course course = new Course(course_id, _name, _image, _company, _desc, _author, _date, pdf_enable_save, pdf_enable_print, pdf_watermark, official_page, teacher_page , a0, a1, medialist);
							
							// The course node's Tag carries the per-course PDF and link settings
							// that the PDF viewer and the context menu read later.
							TreeNode course_node = new TreeNode(course.Name);
							CourseNodeData cnd = new CourseNodeData();
							cnd.CourseId = course.CourseId;
							cnd.PdfEnableSave = course.PdfEnableSave;
							cnd.PdfEnablePrint = course.PdfEnablePrint;
							cnd.PdfWaterMark = course.PdfWaterMark;
							cnd.OfficialPage = course.OfficialPage;
							cnd.TeacherPage = course.TeacherPage;
							course_node.Tag = cnd;
							course_node.ToolTipText = _desc;
							
							// The node whose text matches the localized 备课入口 string gets image 0.
							// Both mouse handlers also treat it specially.
							if (course_node.Text == GlobalResource.GetString("备课入口")) {
								course_node.ImageIndex = 0;
								course_node.SelectedImageIndex = 0;
							}
							treeViewCourses.Nodes.Add(course_node);
							
							// A course whose folder under Courses is missing starts grey. Any url
							// child below turns it black again.
							if(!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Courses\\" + course.CourseId))
							{
								course_node.ForeColor = Color.LightGray;
							}
							// With no categories, media nodes hang directly under the course node.
							if( procategory.Count == 0)
							{
								for(int j = 0; j < medialist.Count; j ++)
								{
									Media media = medialist[j];
									
									TreeNode media_node = new TreeNode(media.Title.ToString());
									CoursewareNodeData cwnd = new CoursewareNodeData();
									cwnd.File = media.File.ToString();
									cwnd.Type = media.Type.ToString();
									cwnd.PicListFiles = media.PicListFiles;
									media_node.Tag = cwnd;
									// The icon index doubles as the content type: PlayCourseware
									// switches on it, so it must stay consistent with
									// getIconIndexByFileType.
									media_node.ImageIndex = getIconIndexByFileType(media.Type.ToString());
									media_node.SelectedImageIndex = getIconIndexByFileType(media.Type.ToString());
									
									course_node.Nodes.Add(media_node);
									// A url item needs nothing on disk, so it and its course are
									// shown black.
									if (cwnd.Type == "url") {
										media_node.ForeColor = Color.Black;
										media_node.Parent.ForeColor=Color.Black;
									} else if(cwnd.Type != "piclist")
									{
										// Ordinary items are checked as files, and piclist items
										// are checked as directories below.
										if(!System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Courses\\" + media.File))
										{
											media_node.ForeColor = Color.LightGray;
										}
									}
									else
									{
										if(!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Courses\\" + media.File))
										{
											media_node.ForeColor = Color.LightGray;
										}
									}
								}
							}else
							{
								for(int j = 0; j < procategory.Count; j ++)
								{
									// For each category key, the media list is scanned and only
									// the items whose category equals that key are attached to the
									// category node.
									TreeNode category_node = new TreeNode(subcategory[j].ToString());
									category_node.Tag = "category";
									category_node.ImageIndex = 2;
									category_node.SelectedImageIndex = 2;
									course_node.Nodes.Add(category_node);
									// categoryColor stays true until a matching item is found that
									// is a url or present on disk. A category with no such item,
									// including one with no items at all, is greyed.
									bool categoryColor = true;
									
									for(int k = 0; k < medialist.Count; k ++)
									{
										Media media = medialist[k];
										
										TreeNode media_node = new TreeNode(media.Title.ToString());
										CoursewareNodeData cwnd = new CoursewareNodeData();
										cwnd.File = media.File.ToString();
										cwnd.Type = media.Type.ToString();
										cwnd.PicListFiles = media.PicListFiles;
										media_node.Tag = cwnd;
										media_node.ImageIndex = getIconIndexByFileType(media.Type.ToString());
										media_node.SelectedImageIndex = getIconIndexByFileType(media.Type.ToString());
										
										if(media.Category.ToString() == procategory[j].ToString())
										{
											category_node.Nodes.Add(media_node);
											if (cwnd.Type == "url") {
												media_node.ForeColor = Color.Black;
												media_node.Parent.ForeColor=Color.Black;
												// A url item un-greys the media node, its category
												// node and the course node together.
												media_node.Parent.Parent.ForeColor=Color.Black;
												categoryColor = false;
											} else if(cwnd.Type != "piclist")
											{
												if(!System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Courses\\" + media.File))
												{
													media_node.ForeColor = Color.LightGray;
												}else
												{
													categoryColor = false;
												}
											}
											else
											{
												if(!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Courses\\" + media.File))
												{
													media_node.ForeColor = Color.LightGray;
												}else
												{
													categoryColor = false;
												}
											}
										}
									}
									
									if(categoryColor)
									{
										category_node.ForeColor = Color.LightGray;
									}
								}
							}
						}
					}
				}
			}catch(Exception){
				MessageBox.Show(GlobalResource.GetString("Json文件解析错误，请在程序启动后从课程管理中心重新选择课程！"), GlobalResource.GetString("提示"));
			}
		}
		
		private int getIconIndexByFileType(string type)
		{
			// The chapter* aliases are first mapped to their base types. For example,
			// "ChapterVideo" becomes "mp4" and returns 3.
			if(type.ToLower().Equals("chaptervideo"))
			{
				type = "mp4";
			}else if(type.ToLower().Equals("chapterimg"))
			{
				type = "pic";
			}else if(type.ToLower().Equals("chapterlink"))
			{
				type = "url";
			}
			// Matching ignores case. "PNG" and "jpg" both return 6, and any unknown type returns
			// 12, which PlayCourseware reports as unsupported.
			if(type.ToLower() == "mp4")
			{
				return 3;
			}
			if(type.ToLower() == "pdf")
			{
				return 4;
			}
			if(type.ToLower() == "piclist")
			{
				return 5;
			}
			if(type.ToLower() == "pic" || type.ToLower() == "png" || type.ToLower() == "jpg" || type.ToLower() == "gif" || type.ToLower() == "bmp")
			{
				return 6;
			}
			if(type.ToLower() == "word" || type.ToLower() == "docx" || type.ToLower() == "doc")
			{
				return 7;
			}
			if(type.ToLower() == "powerpoint" || type.ToLower() == "pptx" || type.ToLower() == "ppt")
			{
				return 8;
			}
			if(type.ToLower() == "excel" || type.ToLower() == "xlsx" || type.ToLower() == "xls")
			{
				return 9;
			}
			if(type.ToLower() == "text" || type.ToLower() == "txt")
			{
				return 10;
			}
			if(type.ToLower() == "url")
			{
				return 11;
			}
			return 12;
		}
		
		private static bool IsUnderCoursesFolder(string path)
		{
			try
			{
				// The root ends with exactly one separator, so a sibling folder such as "CoursesX"
				// does not match the prefix.
				string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory), "Courses")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				// GetFullPath resolves ".." segments, so a relative file entry that climbs out of
				// Courses fails the prefix test. A path that GetFullPath rejects returns false
				// through the catch.
				string full = Path.GetFullPath(path);
				return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		void treeViewCourses_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The left click's status text is reset first, and each branch below may replace it
			// with a download hint.
			if(e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				lblProgress.Text = GlobalResource.GetString("蜂堡课程平台");
				TreeNode tnMouseDown = treeViewCourses.GetNodeAt(e.X, e.Y);
				if(tnMouseDown == null)
				{//节点为空
					return;
				}else if(tnMouseDown.Parent == null)
				{//左键单击顶级节点
					// A top-level node reacts to a left click only when it is grey: it selects the
					// node, clears the desktop and hints that a right click downloads it.
					if (tnMouseDown.ForeColor == Color.LightGray)
					{
						treeViewCourses.SelectedNode = tnMouseDown;
						InitializeDesktop();
						if (tnMouseDown.Text != GlobalResource.GetString("备课入口") && !IsOffline)
						{
							lblProgress.Text = GlobalResource.GetString("点击鼠标右键可下载");
						}
					}
					return;
				}else if(tnMouseDown.Tag.ToString() == "category")
				{//左键单击分类节点
					if (tnMouseDown.ForeColor == Color.LightGray)
					{
						treeViewCourses.SelectedNode = tnMouseDown;
						InitializeDesktop();
						if (!IsOffline)
						{
							lblProgress.Text = GlobalResource.GetString("点击鼠标右键可下载");
						}
					}
					return;
				}else
				{//左键单击课件节点,
					InitializeDesktop();
					CoursewareNodeData cwnd = tnMouseDown.Tag as CoursewareNodeData;
					treeViewCourses.SelectedNode = tnMouseDown;
					// A grey courseware node has nothing on disk to open, so it only shows the
					// download hint.
					if (tnMouseDown.ForeColor == Color.LightGray)
					{
						if (!IsOffline)
						{
							lblProgress.Text = GlobalResource.GetString("点击鼠标右键可下载");
						}
						return;
					}
					// Url items skip the file steps and go straight to the viewer.
					if (cwnd.Type == "url") {
						PlayCourseware(tnMouseDown);
						return;
					}
					int ipos = 0;
					string sFile = Convert.ToString(cwnd.File);
					string sFileFullPath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + sFile;
					if (!IsUnderCoursesFolder(sFileFullPath))
					{
						return;
					}
					// The temp path is where the viewable copy lives, and PlayCourseware later
					// opens that same path.
					string sFileTemp = GetTempFileFullPath(sFileFullPath);
					
					if (cwnd.Type != "piclist")
					{//对于非图片列表，生成临时文件，对于pdf加上水印
						// The temp copy is made only once. If it already exists, ipos stays 0 and
						// playback goes ahead without rewriting or re-watermarking.
						if (!File.Exists(sFileTemp))
						{
							string result_msg = "";
							// XorFile returns -1 on failure and fills result_msg with the reason,
							// which is shown before giving up.
							ipos = FileEncryption3.XorFile(sFileFullPath, sFileTemp,out result_msg);
							if(ipos != -1)
							{
								if (Path.GetExtension(sFileFullPath).IndexOf("pdf") != -1)
								{
									// A media node sits either under a category, which sits under
									// the course, or directly under the course. Taking the
									// grandparent when there is one always reaches the
									// CourseNodeData.
									TreeNode course_node = tnMouseDown.Parent.Parent!=null? tnMouseDown.Parent.Parent:tnMouseDown.Parent;
									CourseNodeData cnd = course_node.Tag as CourseNodeData;
									string water_mart = cnd.PdfWaterMark;
									// An empty watermark in the course settings means the PDF copy
									// is left as is.
									if(!water_mart.Equals(""))
									{
										ToolFunctions.AddWaterMarkToPDF(sFileTemp, water_mart);
									}
								}
							}else
							{
								MessageBox.Show("FileEncryption3.XorFile()"+GlobalResource.GetString("调用失败！")+result_msg,GlobalResource.GetString("提示"));
								return;
							}
						}
					}else
					{//对于图片列表，生成临时文件
						string picpath = sFileFullPath;
						// A piclist item's File is a folder, and PicListFiles names its images
						// separated by '|'. Each image gets its own temp copy.
						string[] file_arr = cwnd.PicListFiles.Split('|');
						foreach (string filename in file_arr)
						{
							string sFileFullPath2 = picpath + "\\" + filename;
							// One name that resolves outside Courses aborts the whole piclist, so
							// nothing is played.
							if (!IsUnderCoursesFolder(sFileFullPath2))
							{
								return;
							}
							string sFileTemp2 = GetTempFileFullPath(sFileFullPath2);
							if (!File.Exists(sFileTemp2))
							{
								string result_msg = "";
								ipos = FileEncryption3.XorFile(sFileFullPath2, sFileTemp2,out result_msg);
								if(ipos != -1)
								{
									if (Path.GetExtension(sFileFullPath2).IndexOf("pdf") != -1)
									{
										TreeNode course_node = tnMouseDown.Parent.Parent!=null? tnMouseDown.Parent.Parent:tnMouseDown.Parent;
										CourseNodeData cnd = course_node.Tag as CourseNodeData;
										string water_mart = cnd.PdfWaterMark;
										if(!water_mart.Equals(""))
										{
											ToolFunctions.AddWaterMarkToPDF(sFileTemp2, water_mart);
										}
									}
								}else
								{
									MessageBox.Show("FileEncryption3.XorFile()"+GlobalResource.GetString("调用失败！")+result_msg,GlobalResource.GetString("提示"));
									return;
								}
							}
						}
					}
					
					// ipos is -1 only after a failed XorFile, and those paths have already
					// returned, so every item that reaches this line plays.
					if (ipos != -1)
					{
						PlayCourseware(tnMouseDown);
					}
				}
			}else if(e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				TreeNode tnMouseDown = treeViewCourses.GetNodeAt(e.X, e.Y);
				// The old menu is cleared first, so a click on empty space or on the 备课入口 node
				// shows no leftover menu.
				treeViewCourses.ContextMenu = null;
				if(tnMouseDown == null)
				{
					return;
				}
				if(tnMouseDown.Text == GlobalResource.GetString("备课入口"))
				{
					return;
				}
				//若右键点击处为顶级节点，则添加课程右键菜单
				if(tnMouseDown.Parent == null)
				{
					treeViewCourses.SelectedNode = tnMouseDown;
					
					//创建右键菜单
					ContextMenu miOfccMenu = new ContextMenu();                 

					CourseNodeData cnd = tnMouseDown.Tag as CourseNodeData;
					
					MenuItem miDownloadFolder = new MenuItem();
					MenuItem miOfficialPage = new MenuItem();
					MenuItem miTeacherPage = new MenuItem();
					
					if (tnMouseDown.ForeColor == Color.LightGray)
					{
						miDownloadFolder.Text = GlobalResource.GetString("下载该课程");
					}
					else
					{
						miDownloadFolder.Text = GlobalResource.GetString("重新下载该课程");
					}
					// An empty link in the course settings leaves the item text empty, and an item
					// with empty text is not added.
					miOfficialPage.Text =  cnd.OfficialPage!="" ? GlobalResource.GetString("进入课程官网"):"";
					miTeacherPage.Text = cnd.TeacherPage!="" ? GlobalResource.GetString("进入教师学习中心") : "";

					miDownloadFolder.Click += new EventHandler(miDownloadFolder_Click);
					miOfccMenu.MenuItems.Add(miDownloadFolder);
					// The separator goes in only when at least one link item follows the download
					// item.
					if(miOfficialPage.Text!="" || miTeacherPage.Text!="")
					{
						miOfccMenu.MenuItems.Add("-");  //分隔条
					}
					if(miOfficialPage.Text!="")
					{
						miOfficialPage.Click += new EventHandler(miOfficialPage_Click);
						miOfccMenu.MenuItems.Add(miOfficialPage);
					}
					if(miTeacherPage.Text!="")
					{
						miTeacherPage.Click += new EventHandler(miTeacherPage_Click);
						miOfccMenu.MenuItems.Add(miTeacherPage);
					}
					// When offline no menu is attached, so the right click does nothing.
					if(!IsOffline)
					{
						treeViewCourses.ContextMenu = miOfccMenu;
					}
					return;
				}else
				{
					if (tnMouseDown.Tag.ToString() == "category") 
					{
						treeViewCourses.SelectedNode = tnMouseDown;
						//创建右键菜单
						ContextMenu miOfccMenu = new ContextMenu();                 

						MenuItem miDownloadFolder = new MenuItem();
						
						// The item reads "download" for a grey node and "download again"
						// otherwise. Both cases use the same handler.
						if (tnMouseDown.ForeColor == Color.LightGray)
						{
							miDownloadFolder.Text = GlobalResource.GetString("下载该目录");
						}
						else
						{
							miDownloadFolder.Text = GlobalResource.GetString("重新下载该目录");
						}
	
						miDownloadFolder.Click += new EventHandler(miDownloadFolder_Click);
						miOfccMenu.MenuItems.Add(miDownloadFolder);
						if(!IsOffline)
						{
							treeViewCourses.ContextMenu = miOfccMenu; 
						}
						return;
	
					}else
					{
						treeViewCourses.SelectedNode = tnMouseDown;
						//创建右键菜单
						ContextMenu miOfccMenu = new ContextMenu();                 
	
						MenuItem miDownloadFile = new MenuItem();
						
						if (tnMouseDown.ForeColor == Color.LightGray)
						{
							miDownloadFile.Text = GlobalResource.GetString("下载该课件");
						}
						else
						{
							miDownloadFile.Text = GlobalResource.GetString("重新下载该课件");
						}
	
						miDownloadFile.Click += new EventHandler(miDownloadFile_Click);
						CoursewareNodeData cwnd = tnMouseDown.Tag as CoursewareNodeData;
						// Url items have nothing to download, so their menu stays empty.
						if (cwnd.Type != "url") {
							miOfccMenu.MenuItems.Add(miDownloadFile);
						}
						if(!IsOffline)
						{
							treeViewCourses.ContextMenu = miOfccMenu;
						}
					}
				}
			}
		}
		
		private void PlayCourseware(TreeNode tn)
		{
			CoursewareNodeData cwnd = tn.Tag as CoursewareNodeData;
			string sFile = Convert.ToString(cwnd.File);
			string sFileFullPath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + sFile;
			// Url items (icon 11) skip the folder check because their File is an address, not a
			// path.
			if (tn.ImageIndex != 11 && !IsUnderCoursesFolder(sFileFullPath))
			{
				return;
			}
			string sFileTemp = GetTempFileFullPath(sFileFullPath);

			if(tn.ImageIndex == 3)
			{//mp4
				// The six flags passed to InitializeDesktop choose which viewer panel is shown for
				// each content type.
				InitializeDesktop(true, false, false, false, false, false);
				axWindowsMediaPlayer1.URL = sFileTemp;
			}else if(tn.ImageIndex == 4)
			{//pdf
				InitializeDesktop(false, true, false, false, false, false);
				TreeNode course_node = tn.Parent.Parent!=null? tn.Parent.Parent:tn.Parent;
				CourseNodeData cnd = course_node.Tag as CourseNodeData;
				// Save and print are enabled only when the course flag equals "true" in any letter
				// case, so the default "false" or any other text disables them.
				bool pdfEnableSaveVal = cnd.PdfEnableSave.ToUpper() == "TRUE";
				bool pdfEnablePrintVal = cnd.PdfEnablePrint.ToUpper() == "TRUE";
				pdfViewer1.RefreshButtonStatus(pdfEnableSaveVal, pdfEnablePrintVal);
				OpenPdfDocument(sFileTemp);
			}else if(tn.ImageIndex == 5)
			{//piclist
				InitializeDesktop(false, false, true, false, false, false);
				string picpath = System.IO.Path.GetDirectoryName(System.AppDomain.CurrentDomain.BaseDirectory) + "/Courses/" + sFile;
				string[] file_arr = cwnd.PicListFiles.Split('|');
				
				// Disposing a control removes it from the panel, so this loop always frees index 0
				// until the panel is empty, releasing each old thumbnail's image along the way.
				while (flowLayoutPanel1.Controls.Count > 0) { ((PictureBox)flowLayoutPanel1.Controls[0]).Image.Dispose(); flowLayoutPanel1.Controls[0].Dispose(); }
				flowLayoutPanel1.Controls.Clear();
				
				foreach (string filename in file_arr){
					string sFileFullPath2 = picpath + "/" + filename;
					if (!IsUnderCoursesFolder(sFileFullPath2))
					{
						// Images that resolve outside Courses are skipped here, while the others
						// still show.
						continue;
					}
					string sFileTemp2 = GetTempFileFullPath(sFileFullPath2);
					
					try{
						Image original = Image.FromFile(sFileTemp2);
						
						int width = original.Width;
						int height = original.Height;
						int picMaxWidth = 200;
						int picMinHeight = 200;
						
						// The longer side is scaled to the shorter one, keeping the aspect ratio.
						// For example, 800x400 gives tw 400, so twidth is 400 and theight is
						// 400*400/800 = 200.
						int tw = Math.Min(width, height);
						int twidth;
						int theight;
						if (width > height)
						{
							twidth = tw;
							theight = (int)(height * ((double)tw / (double)width));
						}
						else 
						{
							theight = tw;
							twidth = (int)(width * ((double)tw / (double)height));
						}
						Image thumb = original.GetThumbnailImage(twidth, theight, null, System.IntPtr.Zero);
						PictureBox picBox = new PictureBox();
						picBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
						picBox.Image = thumb;
						picBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
						// Every thumbnail sits in a fixed 200x200 box in Zoom mode, so the grid
						// stays uniform whatever the source size.
						picBox.Width = picMaxWidth;
						picBox.Height = picMinHeight;
						picBox.Click += new EventHandler(PictureBox_Click);
						flowLayoutPanel1.Controls.Add(picBox);
						
						//释放原图占用的资源
						original.Dispose();
					}catch(Exception ex){
						MessageBox.Show(ex.Message);
					}
				}
			}else if(tn.ImageIndex == 6)
			{//pic
				InitializeDesktop(false, false, false, true, false, false);
				Image image = Image.FromFile(sFileTemp);
				
				// Images larger than the box in either dimension are zoomed to fit, while smaller
				// ones are shown centred at full size.
				if (image.Width > pictureBox1.Width || image.Height > pictureBox1.Height)
				{
					pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
				}
				else
				{
					pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
				}
				
				// The previous image is disposed before the new one replaces it.
				if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
				pictureBox1.Image = image;
			}else if(tn.ImageIndex == 7)
			{//word
				InitializeDesktop(false, false, false, false, true, false);
				string ext = System.IO.Path.GetExtension(sFile).ToLower();
				if(!ext.Equals(".docx") && !ext.Equals(".doc"))
				{
					System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("该文件类型尚不支持显示！"),GlobalResource.GetString("提示"));
					return;
				}
				// The temp copy is copied again under the courseware's own extension, and that
				// copy is what the browser control opens.
				string docFile = System.IO.Path.ChangeExtension(sFileTemp, ext);
				System.IO.File.Copy(sFileTemp, docFile, true);
				webBrowser1.Navigate(docFile);
			}else if(tn.ImageIndex == 8)
			{//ppt
				InitializeDesktop(false, false, false, false, true, false);
				string ext = System.IO.Path.GetExtension(sFile).ToLower();
				if(!ext.Equals(".pptx") && !ext.Equals(".ppt"))
				{
					System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("该文件类型尚不支持显示！"),GlobalResource.GetString("提示"));
					return;
				}
				string pptFile = System.IO.Path.ChangeExtension(sFileTemp, ext);
				System.IO.File.Copy(sFileTemp, pptFile, true);
				webBrowser1.Navigate(pptFile);
			}else if(tn.ImageIndex == 9)
			{//excel
				InitializeDesktop(false, false, false, false, true, false);
				string ext = System.IO.Path.GetExtension(sFile).ToLower();
				if(!ext.Equals(".xlsx") && !ext.Equals(".xls"))
				{
					System.Windows.Forms.MessageBox.Show(GlobalResource.GetString("该文件类型尚不支持显示！"),GlobalResource.GetString("提示"));
					return;
				}
				string excelFile = System.IO.Path.ChangeExtension(sFileTemp, ext);
				System.IO.File.Copy(sFileTemp, excelFile, true);
				webBrowser1.Navigate(excelFile);
			}else if(tn.ImageIndex == 10)
			{//txt
				InitializeDesktop(false, false, false, false, true, false);
				
				try{
					//读取txt文件
					string st = File.ReadAllText(sFileTemp);
					textBox1.Text = st;
				}catch(Exception)
				{
					textBox1.Text = GlobalResource.GetString("文件读取错误");
				}
			}else if(tn.ImageIndex == 11)
			{//url
				// The link is opened in the system web browser rather than in any embedded panel.
				ShowPageInSystemWebBrowser(cwnd.File);
			}else
			{
				// Icon 12, which covers every unrecognised type, ends here with the unsupported
				// message.
				MessageBox.Show(GlobalResource.GetString("该文件类型尚不支持显示！"),GlobalResource.GetString("提示"));
			}
		}
	}
}
