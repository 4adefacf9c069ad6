// 替代工厂的 MES 服务器（此处无法获得）：托盘与电芯只存于内存，回答由之前提交的数据算出；端口与工艺参数见 appsettings.json。
using System.Collections.Concurrent;

var builder = WebApplication.CreateBuilder(args);
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
var trays = new ConcurrentDictionary<string, Tray>();

object Answer(bool success, string msg, object data = null) => new { Success = success, Msg = msg, Data = data };
object Cells(Tray tray) => Answer(true, "成功", tray.Cells.Select(c => new { SerialNo = c, tray.State }));
Tray Find(string code) => trays.GetValueOrDefault(code ?? "");
object Unknown(string code) => Answer(false, $"托盘 {code} 不存在");

app.MapPost("/AgingInput", (MesRequest r) =>
{
    var tray = trays.GetOrAdd(r.TrayBarcode ?? "", code => new Tray { Barcode = code });
    tray.State = "Aging";
    tray.Cells.AddRange(r.SerialNos.Except(tray.Cells));
    return Cells(tray);
});

app.MapPost("/AgingOutput", (MesRequest r) =>
{
    var tray = Find(r.TrayBarcode);
    if (tray == null)
        return Unknown(r.TrayBarcode);
    tray.State = "AgingDone";
    return Cells(tray);
});

app.MapPost("/CellState", (MesRequest r) => trays.Values.FirstOrDefault(t => t.Cells.Contains(r.SerialNo)) is { } tray
    ? Answer(true, "成功", new { r.SerialNo, TrayBarcode = tray.Barcode, tray.State })
    : Answer(false, $"电芯 {r.SerialNo} 不存在"));

app.MapPost("/TrayCellsStatus", (MesRequest r) => Find(r.TrayBarcode) is { } tray ? Cells(tray) : Unknown(r.TrayBarcode));

app.MapPost("/ProcessApply", (MesRequest r) =>
{
    var parameters = app.Configuration.GetSection($"ProcessParameters:{r.EquipmentCode}");
    if (Find(r.TrayBarcode) == null)
        return Unknown(r.TrayBarcode);
    return Answer(true, "成功", new { r.TrayBarcode, r.EquipmentCode, Parameters = parameters.GetChildren().ToDictionary(p => p.Key, p => p.Value) });
});

app.MapPost("/TrayCellUnbind", (MesRequest r) =>
{
    var tray = Find(r.TrayBarcode);
    if (tray == null)
        return Unknown(r.TrayBarcode);
    tray.Cells.RemoveAll(r.SerialNos.Contains);
    return Cells(tray);
});

app.MapPost("/TrayUnbind", (MesRequest r) => trays.TryRemove(r.TrayBarcode ?? "", out _) ? Answer(true, "成功") : Unknown(r.TrayBarcode));

app.Run();

record MesRequest(string EquipmentCode, string TrayBarcode, string SerialNo, List<string> SerialNos);

class Tray
{
    public string Barcode { get; init; }
    public string State { get; set; }
    public List<string> Cells { get; } = new();
}
