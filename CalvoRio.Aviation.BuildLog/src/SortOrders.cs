/*
 * Lists the orders Log.SortOrder can apply to entries, in ascending and descending pairs. None is
 * the default, and while it is set no sort has been applied.
 */
namespace CalvoRio.Aviation.BuildLog {
    public enum SortOrders {
        None,
        BreakTimeAscending,
        BreakTimeDescending,
        ComponentAscending,
        ComponentDescending,
        DateAscending,
        DateDescending,
        NotesAscending,
        NotesDescending,
        PictureCountAscending,
        PictureCountDescending,
        TimeTotalAscending,
        TimeTotalDescending,
        TimeWorkedAscending,
        TimeWorkedDescending
    }
}
