/*
 * Checks a first start through App.Start: the login is granted, the temp and series-definition
 * folders exist, the install directory and curriculum name are written under the current user's
 * registry key, the tree shows only the entry node, and the title names the curriculum.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CoursePlayer.Tests
{
    public class StartAndLoginTests
    {
        [Fact]
        public void J1_StartCreatesFoldersAndRegistryAndShowsTheCourseTree()
        {
            using (App app = new App())
            {
                MainForm form = app.Start();
                Assert.True(MainForm.IsAccess);
                Assert.True(Directory.Exists(MainForm.AppTempFolder));
                Assert.True(Directory.Exists(Path.Combine(App.Dir, "Courses_Series_Definition")));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Jallatra\\CoursePlayer"))
                {
                    Assert.NotNull(key.GetValue("InstallDirectory"));
                    // The registry value must match the curriculum name held in MainForm's static
                    // state.
                    Assert.Equal(MainForm.CurriculumName, key.GetValue("CurriculumName"));
                }
                TreeView tree = (TreeView)App.Field(form, "treeViewCourses");
                Assert.Equal(new[] { "备课入口" }, app.Do(() => tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
                Assert.Equal("蜂堡课程平台 - " + MainForm.CurriculumName, app.Do(() => form.Text));
            }
        }
    }
}
