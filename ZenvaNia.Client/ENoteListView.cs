/*
 * Names the two note-list views, LV and LB, exposed by INoteListManager.View.
 */
namespace ZenvaNia.Client
{
    public enum ENoteListView { LV, LB }
}
