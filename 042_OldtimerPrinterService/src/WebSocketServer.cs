/*
 * Runs a WebSocket server that takes JSON requests to list printers, list a printer's paper trays,
 * or print a PDF or image fetched from a URL. Run starts the listener and accepts connections in a
 * loop, handing each socket to Process. Process reads one message at a time, dispatches on its
 * event name through PrinterUtility and answers with a serialized ResponseMessage. Failures inside
 * a request become an error response and an event-log entry rather than closing the connection,
 * and a failed accept is logged before the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using LanvoDex;
using vtortola.WebSockets;
using vtortola.WebSockets.Rfc6455;

namespace OldtimerPrinterService
{
    partial class WebSocketServer
    {
        /// <summary>
        /// Event log that receives the type and message of caught exceptions.
        /// </summary>
        private EventLog log;
        /// <summary>
        /// Checked when Run starts; if it is already cancelled, Run returns without creating a
        /// listener.
        /// </summary>
        private CancellationToken token;

        public WebSocketServer(EventLog log, CancellationToken token)
        {
            this.log = log;
            this.token = token;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions; its own catch
        /// blocks handle them.
        /// </summary>
        public async void Run()
        {
            WebSocketListener server = null;
            try
            {
                token.ThrowIfCancellationRequested();
                var options = new WebSocketListenerOptions();
                // Registers the RFC 6455 protocol so the listener can complete standard WebSocket
                // handshakes.
                options.Standards.RegisterRfc6455();
                // Listens on the fixed port 12852 at ListenAddress.
                server = new WebSocketListener(new IPEndPoint(ListenAddress, 12852), options);

                await server.StartAsync();

                while (true)
                {
                    // A fresh token source for each connection; its token goes both to the accept
                    // call and to that socket's Process loop.
                    var socketCancellation = new CancellationTokenSource();
                    try
                    {
                        // Process is not awaited, so the loop returns to accepting as soon as
                        // Process reaches its first await, and several sockets can be served at
                        // once.
                        Process(await server.AcceptWebSocketAsync(socketCancellation.Token), socketCancellation.Token);
                    }
                    catch (WebSocketException ex)
                    {
                        // A failed handshake or accept is logged, and the loop continues with the
                        // next connection.
                        log.WriteEntry($"An exception of type \"{ex.GetType()}\" occurred: {ex.Message}");
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Any other failure ends the accept loop, while an OperationCanceledException ends
                // it without a log entry.
                log.WriteEntry($"An exception of type \"{ex.GetType()}\" occurred: {ex.Message}");
            }
            finally
            {
                // The listener is stopped only if it was created, so a cancellation before
                // construction skips this step.
                if (server != null) await server.StopAsync();
            }
        }

        /// <summary>
        /// Serves one socket: each iteration reads a whole message, answers it and then waits for
        /// the next. The loop has no exit of its own, so it ends only when a read or a write
        /// throws.
        /// </summary>
        protected async Task Process(WebSocket ws, CancellationToken cancellation)
        {
            while (true)
            {
                var inputMemory = new MemoryStream();
                (await ws.ReadMessageAsync(cancellation)).CopyTo(inputMemory);
                // Rewinds the copied message so the serializer reads it from the start.
                inputMemory.Position = 0;

                // Members left unset on this response are serialized as null.
                var response = new ResponseMessage();

                var inputSerializer = new DataContractJsonSerializer(typeof(Message));
                try
                {
                    var message = (Message)inputSerializer.ReadObject(inputMemory);
                    // Success is assumed up front; each failing branch below overwrites state and
                    // sets a message.
                    response.state = ResponseMessage.SUCCESS_STATE;
                    // A missing messageEvent deserializes to null and falls through to the default
                    // case, which reports an unknown event.
                    switch (message.messageEvent)
                    {
                        case "getPrinters":
                            response.printers = PrinterUtility.AllPrinters();
                            break;
                        case "getPaperTrays":
                            if (PrinterUtility.PrinterExists(message.printer))
                            {
                                response.printer = message.printer;
                                response.paperTrays = PrinterUtility.AllPaperTrayes(message.printer);
                            }
                            else
                            {
                                response.state = ResponseMessage.ERROR_STATE;
                                response.message = $"Der Drucker \"{message.printer}\" existiert nicht.";
                            }
                            break;
                        case "print":
                            if (PrinterUtility.PrinterExists(message.printer))
                            {
                                if (PrinterUtility.PaperTrayExists(message.printer, message.paperTray))
                                {
                                    PrintDocument document = null;
                                    switch (message.resourceType)
                                    {
                                        case "pdf":
                                            byte[] data;
                                            // The whole PDF is downloaded into memory before
                                            // loading, and the web response is disposed once the
                                            // bytes are read.
                                            using (var pdfResponse = WebRequest.Create(message.pdfUrl).GetResponse())
                                                data = StreamUtility.ToByteArray(pdfResponse.GetResponseStream());
                                            var pdf = new PdfDocument();
                                            pdf.LoadFromBytes(data);
                                            document = pdf.PrintDocument;
                                            document.DocumentName = "PDF";
                                            document.PrinterSettings.PrinterName = message.printer;
                                            document.DefaultPageSettings.PaperSource = PrinterUtility.PaperSourceByName(message.printer, message.paperTray);
                                            break;
                                        case "image":
                                            document = new PrintDocument();
                                            document.DocumentName = "PDF";
                                            document.PrinterSettings.PrinterName = message.printer;
                                            document.DefaultPageSettings.PaperSource = PrinterUtility.PaperSourceByName(message.printer, message.paperTray);
                                            Image image;
                                            // Image requests also fetch from pdfUrl; the
                                            // downloaded bytes are decoded through a MemoryStream.
                                            using (var imageResponse = WebRequest.Create(message.pdfUrl).GetResponse())
                                                image = Image.FromStream(new MemoryStream(StreamUtility.ToByteArray(imageResponse.GetResponseStream())));
                                            // Wider-than-tall images print in landscape: 1200x800
                                            // sets Landscape, while 800x800 stays portrait.
                                            if (image.Width > image.Height)
                                            {
                                                document.DefaultPageSettings.Landscape = true;
                                            }
                                            // The handler draws the image once, stretched to the
                                            // page bounds, and never sets HasMorePages, so exactly
                                            // one page is printed.
                                            document.PrintPage += new PrintPageEventHandler((o, e) => e.Graphics.DrawImage(image, 0, 0, document.DefaultPageSettings.Bounds.Width, document.DefaultPageSettings.Bounds.Height));
                                            break;
                                        default:
                                            response.state = ResponseMessage.ERROR_STATE;
                                            response.message = "Der Typ " + message.resourceType + " existiert nicht.";
                                            break;
                                    }
                                    // document stays null for an unknown resource type, so nothing
                                    // is sent to the printer in that case.
                                    if (document != null)
                                    {
                                        // Print runs the job synchronously, so the client gets its
                                        // answer only after the print call returns.
                                        document.Print();
                                    }
                                }
                                else
                                {
                                    response.state = ResponseMessage.ERROR_STATE;
                                    response.message = "Der Papierschacht existiert nicht.";
                                }
                            }
                            else
                            {
                                response.state = ResponseMessage.ERROR_STATE;
                                response.message = "Der Drucker existiert nicht.";
                            }
                            break;
                        default:
                            response.state = ResponseMessage.ERROR_STATE;
                            response.message = $"Das angegebene Event \"{message.messageEvent}\" existiert nicht.";
                            break;
                    }
                }
                catch (IOException ex)
                {
                    // For an IOException, the exception's own message is appended to the client's
                    // error text.
                    response.state = ResponseMessage.ERROR_STATE;
                    response.message = "Während der Verarbeitung Ihrer Anfrage ist ein Fehler aufgetreten. Die PDF-Datei konnte nicht abgerufen werden. Bitte versuchen Sie es erneut." + ex.Message;
                    log.WriteEntry($"An exception of type \"{ex.GetType()}\" occurred: {ex.Message}");
                }
                catch (SerializationException ex)
                {
                    response.state = ResponseMessage.ERROR_STATE;
                    // Malformed JSON makes ReadObject throw this, and the client gets a generic
                    // invalid-message reply.
                    response.message = "Die Nachricht an den Server ist ungültig.";
                    log.WriteEntry($"An exception of type \"{ex.GetType()}\" occurred: {ex.Message}");
                }
                catch (Exception ex)
                {
                    response.state = ResponseMessage.ERROR_STATE;
                    // Any other failure, including web request errors, appends the stack trace to
                    // the client's error text.
                    response.message = "Während der Verarbeitung Ihrer Anfrage ist ein Fehler aufgetreten. Bitte überprüfen Sie ob alle Drucker richtig angeschlossen sind." + ex.StackTrace;
                    log.WriteEntry($"An exception of type \"{ex.GetType()}\" occurred: {ex.Message}");
                }

                // Serialization sits outside the try, so each message that was read gets a reply,
                // whether it succeeded or failed.
                var outputSerializer = new DataContractJsonSerializer(typeof(ResponseMessage));
                var outputMemory = new MemoryStream();
                outputSerializer.WriteObject(outputMemory, response);
                // Rewinds the serialized reply so ToByteArray copies it from the start.
                outputMemory.Position = 0;
                var outputBuffer = StreamUtility.ToByteArray(outputMemory);
                // Each reply is one text frame; Close completes the message so the client receives
                // it.
                var outputStream = ws.CreateMessageWriter(WebSocketMessageType.Text);
                outputStream.Write(outputBuffer, 0, outputBuffer.Length);
                outputStream.Flush();
                outputStream.Close();
            }
        }
    }
}
