// Stand-in for the time service of the expiry check (time-service.example): refuses every request.
using UnityEngine;

public class TimeService : WebStandIn
{
    protected override WebResponse Answer(WebRequest request)
    {
        return WebResponse.Fail(403, "Forbidden");
    }
}
