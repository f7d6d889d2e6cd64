using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

// 有关程序集的常规信息通过以下
// 特性集控制。更改这些特性值可修改
// 与程序集关联的信息。
[assembly: AssemblyTitle("Spire.PdfViewer.WPF")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Spire.PdfViewer.WPF")]
[assembly: AssemblyCopyright("Example Author")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 将 ComVisible 设置为 false 会使此程序集中的类型
//  对 COM 组件不可见。  如果需要从 COM 访问此程序集中的类型，
//  则将该类型上的 ComVisible 特性设置为 true。此设置适合于 Microsoft Visual Studio 的 WPF 项目模板。
[assembly: ComVisible(false)]

//主题特定资源词典所处位置
//(在页面或应用程序资源词典中
// 未找到某个资源的情况下使用)
[assembly: ThemeInfo(
    ResourceDictionaryLocation.None,            //主题特定资源词典所处位置
                                                //(在页面或应用程序资源词典中 
                                                // 未找到某个资源的情况下使用)
    ResourceDictionaryLocation.SourceAssembly   //常规资源词典所处位置
                                                //(在页面或应用程序资源词典中
                                                // 或应用程序资源词典中 
                                                // 未找到某个资源的情况下使用)
)]
