/*
 * Declares the VideoJS class in CoursePlayer; it has no members.
 */
namespace CoursePlayer
{
    class VideoJS
    {
    }
}
