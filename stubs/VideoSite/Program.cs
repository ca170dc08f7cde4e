// Stand-in for the site that hosts the XAP: its ASMX web service (WebService.asmx, GetVideos) and
// its Video folder.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using SoapCore;

namespace VideoSite
{
    [ServiceContract(Namespace = "http://videoservice.example/")]
    public class WebService
    {
        private readonly string folder;

        public WebService(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The names of the files in the video folder, sorted, read on each call.
        /// </summary>
        [OperationContract]
        public string[] GetVideos()
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal).ToArray();
        }
    }

    public static class Site
    {
        /// <summary>
        /// Listens where --urls says. The folder is --folder, else the Video folder copied beside
        /// the program.
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            string folder = Path.GetFullPath(builder.Configuration["folder"] ?? Path.Combine(AppContext.BaseDirectory, "Video"));
            builder.Services.AddSoapCore();
            builder.Services.AddSingleton(new WebService(folder));
            WebApplication app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<WebService>("/WebService.asmx", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(folder), RequestPath = "/Video" });
            return app;
        }

        public static void Main(string[] args)
        {
            Create(args).Run();
        }
    }
}
