<%@ WebHandler Language="C#" Class="UID02131AHandler" %>
using System.Web;
using System.Web.UI;
using Ixlelin.UserPanel;

// The host's part: each request runs the screen's controller.
public class UID02131AHandler : IHttpHandler
{
	public bool IsReusable { get { return false; } }

	public void ProcessRequest(HttpContext context)
	{
		UID02131AUI screen = new UID02131AUI();
		screen.OnInit(context);
		screen.Process();
		context.Response.ContentType = "text/html";
		screen.Render(new HtmlTextWriter(context.Response.Output));
	}
}
