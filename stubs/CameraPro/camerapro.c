/* Stand-in for CameraPro.dll, the native library of the document camera (a device, not to be had),
   with the exports that comet's CameraHelp and PdfHelp call. No camera is attached: the device
   count is 0, every other call fails with -1 or returns nothing, and output arguments stay as the
   caller set them. Built by 012_comet/comet.csproj into libCameraPro.so on non-Windows builds. */
#include <stdlib.h>
#include <string.h>

int OpenHidDevice(void) { return -1; }
int CloseHidDevice(void) { return -1; }
int SendHidCmd(void) { return -1; }
void SetUsbCheckCallback(void) { }
void SetSlaveCamShowAtMainForm(void) { }
int GetDeviceCount(void) { return 0; }
void *GetDeviceVidPid(void) { return NULL; }
int CheckHaveHidDevice(void) { return -1; }
int CheckStillDevice(void) { return -1; }
int CheckSupportUdiskMode(void) { return -1; }
int CheckSupportZhanPing(void) { return -1; }
int GetDeviceName(void) { return -1; }
int GetCamVideoFormatCount(void) { return -1; }
int GetCamVideoFormat(void) { return -1; }
int GetResolutionCount(void) { return -1; }
int GetResolution(void) { return -1; }
int GetCurrentPreWidthHeight(void) { return -1; }
int GetActualPreWidthHeight(void) { return -1; }
int GetActualPaintWidthHeight(void) { return -1; }
int SetVideoStreamCallback(void) { return -1; }
void SetStillShootCallback(void) { }
void SetZhanPingCallback(void) { }
void SetMultiCutCallback(void) { }
int OpenDevice(void) { return -1; }
int CloseDevice(void) { return -1; }
int CapturePhoto(void) { return -1; }
int CaptureMultiCutPhoto(void) { return -1; }
void SetRotateAngle(void) { }
int ManualFocus(void) { return -1; }
void SetCutType(void) { }
void SetFormatType(void) { }
void SetColorType(void) { }
void SetManualCutRect(void) { }
void StopWiseCapture(void) { }
int WiseCapture(void) { return -1; }
void SetDeleteBlackEdge(void) { }
int GetVideoProcParms(void) { return -1; }
int SetVideoProcParms(void) { return -1; }
int GetCameraCotrolParms(void) { return -1; }
int SetCameraCotrolParms(void) { return -1; }
int ShowCameraSettingWindow(void) { return -1; }
void SetVideoParamsCallBack(void) { }
int MainAssistJoinImages(void) { return -1; }
void SetZhanPinParams(void) { }
void SetZhanPingPath(void) { }
void SetJpgQuality(void) { }
int SetMark(void) { return -1; }
void SetRECType(void) { }
int SetRECCallBack(void) { return -1; }
int StartREC(void) { return -1; }
int StopREC(void) { return -1; }
void SetShowReferenceLine(void) { }
int AddMergeImagePath(void) { return -1; }
int MergeImages(void) { return -1; }
void SetRecogBarQrCode(void) { }
void *GetBarQrCodeContent(void) { return NULL; }
int GetDPI(void) { return -1; }
int IsExistIdCardModule(void) { return -1; }
int readIdCard(void) { return -1; }
void *GetCardInfo(void) { return NULL; }
int GenerateIdCardImage(void) { return -1; }
int GenerateIdCardImageEx(void) { return -1; }
void SetDpi(void) { }
int pdf_start(void) { return -1; }
int pdf_addPage(void) { return -1; }
int pdf_end(void) { return -1; }
int AddImageFileToPDF(void) { return -1; }
int CombineToPDF(void) { return -1; }
int JpgToPdf(void) { return -1; }
