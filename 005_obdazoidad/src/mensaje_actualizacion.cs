/*
 * Shows a one-time desktop alert asking the user to restart once a system update is detected, and
 * keeps polling for that update in the background. inicia_proceso builds the alert with a greeting
 * by hour and the user's name, then starts a one-shot timer. Each timer run calls the update
 * check, shows the alert on the UI thread the first time the check returns nonzero, and arms a new
 * timer for the next run. The constructor must run before inicia_proceso, because it creates the
 * helper objects that inicia_proceso uses.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Threading;
using System.Diagnostics;
using System.Drawing;

namespace obdazoidad
{
partial class mensaje_actualizacion
{
    funciones_publicas funciones_publicas;
    actualizacion_sistema actualizacion_sistema;
    System.Threading.Timer obj_timer;
    RadDesktopAlert obj_alerta;
    /// <summary>
    /// Set once the alert has been shown, so later checks that still find an update don't show it
    /// again.
    /// </summary>
    bool var_mostro_mensaje;
    delegate void MyDelegado();

    public void inicia_proceso(RadForm par_formulario_principal, int par_tiempo_en_milisegundos_consulta, int par_alto_pantalla, System.Drawing.Image par_imagen)
    {
        int var_hora;
        string var_mensaje;

        var_hora = DateTime.Now.Hour;
        var_mensaje = "";
        // The greeting is chosen by hour: 0–11 morning, 12–18 afternoon, 19–23 night. For example,
        // at 18:59 the hour is 18, so the afternoon greeting is used.
        if (var_hora >= 0 & var_hora < 12) { var_mensaje = "Buenos días"; }
        if (var_hora >= 12 & var_hora < 19) { var_mensaje = "Buenas tardes"; }
        if (var_hora >= 19 & var_hora <= 23) { var_mensaje = "Buenas noches"; }

        obj_alerta = this.funciones_publicas.crea_rad_desktopalert("Atención", "<html><b><span><color=DarkRed><size=11>" + var_mensaje + " " + Globales.var_det_usuario.Trim() + ", esta aplicación debe actualizarse, por favor finalice su trabajo, salga del sistema y vuelva a ingresar para completar el proceso, muchas gracias...</span></b>", false, 0 , false, false, false, false, 1, AlertScreenPosition.None);
        obj_alerta.AutoSize = false;
        obj_alerta.FixedSize = new System.Drawing.Size(870, 100);
        // The popup sits 10 px from the left and 130 px above the bottom of the given screen
        // height. With a height of 1080 its top is at 950, so the 100 px box leaves 30 px below
        // it.
        obj_alerta.Popup.Location = new System.Drawing.Point(10, par_alto_pantalla - 130);
        obj_alerta.ContentImage = par_imagen;
        obj_alerta.FadeAnimationType = FadeAnimationType.None;
        obj_alerta.FadeAnimationSpeed = 0;
        // The due time is the polling interval and the period is Infinite, so the timer fires only
        // once. Each run then creates its own successor, which means checks never overlap.
        obj_timer = new System.Threading.Timer(estado => ejecuta_tarea_secundaria(par_formulario_principal, par_tiempo_en_milisegundos_consulta, par_alto_pantalla, par_imagen), null, par_tiempo_en_milisegundos_consulta, Timeout.Infinite);
    }

    void ejecuta_tarea_secundaria(RadForm par_formulario_principal, int par_tiempo_en_milisegundos_consulta, int par_alto_pantalla, System.Drawing.Image par_imagen)
    {
        string var_ejecutable;
        int var_version;

        // The timer that fired is disposed here, and a new one is created at the end of this run.
        // The next check therefore starts one full interval after this check finishes.
        obj_timer.Dispose();
        var_ejecutable = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.Trim();
        var_version = this.actualizacion_sistema.verifica_actualizacion_sistema(Globales.var_id_sistema);
        if (var_version != 0 & var_mostro_mensaje == false)
        {
            // This runs on a thread-pool thread, so the alert is shown through Invoke on the main
            // form's UI thread. Invoke waits until the alert has been shown.
            MyDelegado delegado = new MyDelegado(habilita_popup);
            par_formulario_principal.Invoke(delegado);
            var_mostro_mensaje = true;
        }
        obj_timer = new System.Threading.Timer(estado => ejecuta_tarea_secundaria(par_formulario_principal, par_tiempo_en_milisegundos_consulta, par_alto_pantalla, par_imagen), null, par_tiempo_en_milisegundos_consulta, Timeout.Infinite);
    }

    void habilita_popup()
    {
        obj_alerta.Show();
    }

    public mensaje_actualizacion()
    {
        this.funciones_publicas = new funciones_publicas();
        this.actualizacion_sistema = new actualizacion_sistema();
        obj_alerta = new RadDesktopAlert();
        var_mostro_mensaje = false;
    }
}
}
