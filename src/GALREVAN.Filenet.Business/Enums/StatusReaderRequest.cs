/*
 * Two enums numbered from 1, so a default of 0 names no member.
 */
namespace GALREVAN.Filenet.Business.Enums
{
    public enum StatusReaderRequest
    {
        COMPOSING = 1,
        WAITING = 2,
        DONE = 3,
    }

    public enum StatusReaderRequestRecord 
    {
        ACCEPT = 1,
        REJECT = 2,
    }
}
