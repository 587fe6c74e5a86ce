// Stand-in for the ads server (ads-server.example): the ids of the ads on offer and their blank images.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

public class AdsServer : WebStandIn
{
    // The ads on offer; a test may change them.
    public readonly List<string> Ids = new List<string> { "1", "2", "3" };

    protected override WebResponse Answer(WebRequest request)
    {
        const string image = "ads/get_image/";
        if (request.Path == "ads/get_ids")
            return WebResponse.Ok(new JsonObject { ["ids"] = new JsonArray(Ids.ConvertAll(id => (JsonNode)id).ToArray()) }.ToJsonString());
        if (request.Path.StartsWith(image) && Ids.Contains(request.Path.Substring(image.Length)))
            return WebResponse.Ok(Servers.BlankPng);
        return NotFound();
    }
}
