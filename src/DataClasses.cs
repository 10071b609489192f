using System.Collections.Generic;

namespace CoursePlayer
{
    /// <summary>
    /// Tag of a course node in the course tree.
    /// </summary>
    class CourseNodeData
    {
        public string CourseId { get; set; }
        public string PdfEnableSave { get; set; }
        public string PdfEnablePrint { get; set; }
        public string PdfWaterMark { get; set; }
        public string OfficialPage { get; set; }
        public string TeacherPage { get; set; }
    }

    /// <summary>
    /// Tag of a courseware node: its file (or folder, or address), type and, for a piclist, the
    /// picture names joined by '|'.
    /// </summary>
    class CoursewareNodeData
    {
        public string File { get; set; }
        public string Type { get; set; }
        public string PicListFiles { get; set; }
    }

    /// <summary>
    /// Tag of a calendar node in the class tree.
    /// </summary>
    class NodeData
    {
        public string CourseId { get; set; }
        public string CalendarId { get; set; }
        public string CourseName { get; set; }
    }

    /// <summary>
    /// An item of comboBoxClass (bound by member name).
    /// </summary>
    class CourseInfo
    {
        public string ID { get; set; }
        public string CourseName { get; set; }
        public string CourseNum { get; set; }
    }

    /// <summary>
    /// An entry of the getCalendarType answer.
    /// </summary>
    class TypeInfo
    {
        public string TypeId { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// A media entry of a course definition.
    /// </summary>
    class Media
    {
        public string Title { get; set; }
        public string Image { get; set; }
        public string File { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public string PicListFiles { get; set; }

        public Media(string title, string image, string file, string type, string category, string picListFiles)
        {
            Title = title;
            Image = image;
            File = file;
            Type = type;
            Category = category;
            PicListFiles = picListFiles;
        }
    }

    /// <summary>
    /// A course of a course definition.
    /// </summary>
    class Course
    {
        public string CourseId { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Company { get; set; }
        public string Desc { get; set; }
        public string Author { get; set; }
        public string Date { get; set; }
        public string PdfEnableSave { get; set; }
        public string PdfEnablePrint { get; set; }
        public string PdfWaterMark { get; set; }
        public string OfficialPage { get; set; }
        public string TeacherPage { get; set; }
        public int A0 { get; set; }
        public int A1 { get; set; }
        public List<Media> MediaList { get; set; }

        public Course(string courseId, string name, string image, string company, string desc, string author, string date,
            string pdfEnableSave, string pdfEnablePrint, string pdfWaterMark, string officialPage, string teacherPage,
            int a0, int a1, List<Media> medialist)
        {
            CourseId = courseId;
            Name = name;
            Image = image;
            Company = company;
            Desc = desc;
            Author = author;
            Date = date;
            PdfEnableSave = pdfEnableSave;
            PdfEnablePrint = pdfEnablePrint;
            PdfWaterMark = pdfWaterMark;
            OfficialPage = officialPage;
            TeacherPage = teacherPage;
            A0 = a0;
            A1 = a1;
            MediaList = medialist;
        }
    }
}
