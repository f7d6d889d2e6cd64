using Brinotro.Core.Domain.Extensions;
using Brinotro.Service.CalriRiaor;
using Brinotro.Service.CalriRiaor.Configurations;
using Brinotro.Service.CalriRiaor.Domain.CalriRiaors;
using System.Globalization;

var host = Host.CreateDefaultBuilder(args)
    .ConfigureWebHostDefaults(webBuilder => webBuilder.UseStartup<Startup>())
    .Build();

var configuration = host.Services.GetRequiredService<IConfiguration>();
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture =
    new CultureInfo(configuration.BindObject(new CultureConfigurations()).DefaultCulture);

// The schema is the model's own: tables are created on first start.
using (var scope = host.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<CalriRiaorDbContext>().Database.EnsureCreated();
}

host.Run();
