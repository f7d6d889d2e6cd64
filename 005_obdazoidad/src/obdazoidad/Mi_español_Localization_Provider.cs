/*
 * Supplies Spanish display text for a Telerik RadGrid by answering the grid's string-lookup
 * requests. The single override maps each known id to a fixed literal through one switch, with no
 * state, no culture checks and no call to the base class. Ids that no case matches, including a
 * null id, all come out as an empty string. Keys are either identifier-style names or full English
 * phrases, and both kinds are matched the same way.
 */
using System.Drawing;
using Telerik.WinControls.UI.Localization;

namespace obdazoidad
{
    /// <summary>
    /// As with other RadGridLocalizationProvider subclasses, its strings are used only once an
    /// instance is set as RadGridLocalizationProvider.CurrentProvider.
    /// </summary>
    public class Mi_español_Localization_Provider : RadGridLocalizationProvider
    {
        /// <summary>
        /// Returns the literal for the first case equal to id. For example,
        /// "FilterOperatorContains" yields "Contiene", while "UnknownKey" falls past every case and
        /// yields string.Empty.
        /// </summary>
        public override string GetLocalizedString(string id)
        {
            var localizationString = id;
            // The id is compared as given with ordinal, case-sensitive string equality, with no
            // trimming. So "filteroperatorcontains" or a key with a trailing space matches
            // nothing, and a null id also matches no case without throwing. Every case label must
            // be unique, so adding an id that is already listed fails to compile.
            switch (localizationString)
            {
                // These four validation ids share one Spanish sentence. Because each is its own
                // case, editing one leaves the other three unchanged.
                case "PleaseSelectValidCellValue": return "Por favor seleccione un valor de celda válido";
                case "PleaseSetValidCellValue": return "Por favor seleccione un valor de celda válido";
                case "PleaseSetValidCellValues": return "Por favor seleccione un valor de celda válido";
                case "PleaseSetValidExpression": return "Por favor seleccione un valor de celda válido";
                case "ConditionalFormattingItem": return "Item";
                case "InvalidParameters": return "parámetros inválidos";
                // FilterFunction* and FilterOperator* are separate key families with their own
                // literals. For example, the GreaterThanOrEqualTo texts differ between them, so a
                // wording change has to be made in both families to stay consistent.
                case "FilterFunctionsBetween": return "Entre";
                case "FilterFunctionContains": return "Contiene";
                case "FilterFunctionDoesNotContain": return "No contiene";
                // The returned value ends in a carriage-return/line-feed pair, so the text carries
                // a line break after "Termina con".
                case "FilterFunctionEndsWith": return "Termina con\r\n";
                case "FilterFunctionEqualTo": return "Igual";
                case "FilterFunctionGreaterThan": return "Mas grande que";
                case "FilterFunctionGreaterThanOrEqualTo": return "Mayor qué o igual a";
                case "FilterFunctionIsEmpty": return "Está vacío";
                case "FilterFunctionIsNull": return "Es nulo";
                case "FilterFunctionLessThan": return "Menos que";
                case "FilterFunctionLessThanOrEqualTo": return "Menos que o igual que";
                case "FilterFunctionNoFilter": return "No filtrar";
                case "FilterFunctionNotBetween": return "No entre";
                case "FilterFunctionNotEqualTo": return "No igual que";
                case "FilterFunctionNotIsEmpty": return "No está vacío";
                case "FilterFunctionNotIsNull": return "No es nulo";
                case "FilterFunctionStartsWith": return "Comienza con";
                case "FilterFunctionsCustom": return "Personalizado";
                // This is the operator family. Its entries are matched independently of the
                // FilterFunction cases above even where the Spanish text is the same.
                case "FilterOperatorBetween": return "Entre";
                case "FilterOperatorContains": return "Contiene";
                case "FilterOperatorDoesNotContain": return "No contiene";
                case "FilterOperatorEndsWith": return "Termina con";
                case "FilterOperatorEqualTo": return "Igual";
                case "FilterOperatorGreaterThan": return "Mas grande que";
                case "FilterOperatorGreaterThanOrEqualTo": return "Mas grande que o igual que";
                case "FilterOperatorIsEmpty": return "Está vacío";
                case "FilterOperatorIsNull": return "Es Nulo";
                case "FilterOperatorLessThan": return "Menos que";
                case "FilterOperatorLessThanOrEqualTo": return "Menos que o igual";
                case "FilterOperatorNoFilter": return "No fitrar";
                case "FilterOperatorNotBetween": return "No entre";
                case "FilterOperatorNotEqualTo": return "No igual";
                case "FilterOperatorNotIsEmpty": return "No vacío";
                case "FilterOperatorNotIsNull": return "No nulo";
                case "FilterOperatorStartsWith": return "Comienza con";
                case "FilterOperatorIsLike": return "Como";
                case "FilterOperatorNotIsLike": return "Diferente a";
                case "FilterOperatorIsContainedIn": return "Contenido en";
                case "FilterOperatorNotIsContainedIn": return "No contenido en";
                case "FilterOperatorCustom": return "Personalizado";
                case "CustomFilterMenuItem": return "Personalizado";
                // {0} is a composite-format placeholder. An edited translation should keep it with
                // balanced braces, since formatting a string whose braces do not match throws
                // FormatException.
                case "CustomFilterDialogCaption": return "Cuadro de diálogo filtro [{0}]";
                case "CustomFilterDialogLabel": return "Mostrar filas donde:";
                case "CustomFilterDialogRbAnd": return "Y";
                case "CustomFilterDialogRbOr": return "O";
                // "De acuerdo" and "Cancelar" recur under several dialog-specific ids, so each
                // dialog's button can be reworded separately.
                case "CustomFilterDialogBtnOk": return "De acuerdo";
                case "CustomFilterDialogBtnCancel": return "Cancelar";
                case "CustomFilterDialogCheckBoxNot": return "No";
                case "CustomFilterDialogTrue": return "Verdadero";
                case "CustomFilterDialogFalse": return "Falso";
                // These cases cover the filter drop-down menu: the blanks entry, search box text,
                // clear action, buttons and select-all or null choices.
                case "FilterMenuBlanks": return "Vacío";
                case "FilterMenuAvailableFilters": return "Filtros disponibles";
                case "FilterMenuSearchBoxText": return "Buscar...";
                case "FilterMenuClearFilters": return "Limpiar Filtro";
                case "FilterMenuButtonOK": return "De acuerdo";
                case "FilterMenuButtonCancel": return "Cancelar";
                case "FilterMenuSelectionAll": return "Todos";
                case "FilterMenuSelectionAllSearched": return "Resultado de todas las bisquedas";
                case "FilterMenuSelectionNull": return "Nulo";
                case "FilterMenuSelectionNotNull": return "No Nulo";
                // This key is an English phrase rather than an identifier. It must match character
                // for character, including the trailing colon.
                case "Filter by specific dates:": return "Filtrar por fechas específicas:";
                case "FilterFunctionToday": return "Hoy";
                case "FilterFunctionYesterday": return "Ayer";
                case "FilterFunctionDuringLast7days": return "Durante los últimos 7 días";
                case "FilterLogicalOperatorAnd": return "Y";
                case "FilterLogicalOperatorOr": return "O";
                case "FilterCompositeNotOperator": return "NO";
                // These cases cover the row and column context-menu item captions.
                case "DeleteRowMenuItem": return "Borrar fila";
                case "SortAscendingMenuItem": return "Ordenar ascendentemente";
                case "SortDescendingMenuItem": return "Ordenar descendentemente";
                case "ClearSortingMenuItem": return "Borrar orden";
                case "ConditionalFormattingMenuItem": return "Formato condicional";
                // This value also ends in "\r\n", so the menu text includes a trailing line break.
                case "GroupByThisColumnMenuItem": return "Agrupar por esta columna\r\n";
                case "UngroupThisColumn": return "Desagrupar esta columna";
                case "ColumnChooserMenuItem": return "Selector de columnas";
                case "HideMenuItem": return "Ocultar columna";
                case "HideGroupMenuItem": return "Ocultar grupo";
                case "UnpinMenuItem": return "Desanclar columna";
                case "UnpinRowMenuItem": return "Desanclar fila";
                case "PinMenuItem": return "Estado fijado";
                case "PinAtLeftMenuItem": return "Fijar a la izquierda";
                case "PinAtRightMenuItem": return "Fijar a la derecha";
                case "PinAtBottomMenuItem": return "Fijar abajo";
                case "PinAtTopMenuItem": return "Fijar arriba";
                case "BestFitMenuItem": return "Mejor ajuste";
                case "PasteMenuItem": return "Pegar";
                case "EditMenuItem": return "Editar";
                case "ClearValueMenuItem": return "Limpiar valor";
                case "CopyMenuItem": return "Copiar";
                case "CutMenuItem": return "Cortar";
                // The text shown in the grid's new-row placeholder.
                case "AddNewRowString": return "Haga clic aquí para agregar una nueva fila";
                // These cases cover the conditional-formatting rules manager: its caption, labels,
                // group boxes, check boxes and buttons.
                case "ConditionalFormattingSortAlphabetically": return "Ordenar columnas alfabéticamente";
                case "ConditionalFormattingCaption": return "Administrador de reglas de formato condicional";
                case "ConditionalFormattingLblColumn": return "Formatear sólo celdas con";
                // This literal ends with a carriage-return/line-feed pair like the entries at 23
                // and 92.
                case "ConditionalFormattingLblName": return "Nombre de la regla\r\n";
                case "ConditionalFormattingLblType": return "valuor de la celda";
                case "ConditionalFormattingLblValue1": return "Valor 1";
                case "ConditionalFormattingLblValue2": return "Valor 2";
                case "ConditionalFormattingGrpConditions": return "Reglas";
                case "ConditionalFormattingGrpProperties": return "Propiedades de regla";
                case "ConditionalFormattingChkApplyToRow": return "Aplicar este formato a toda la fila";
                case "ConditionalFormattingChkApplyOnSelectedRows": return "Aplicar este formato si la fila está seleccionada";
                case "ConditionalFormattingBtnAdd": return "Agregar nueva regla";
                case "ConditionalFormattingBtnRemove": return "Eliminar";
                case "ConditionalFormattingBtnOK": return "De acuerdo";
                case "ConditionalFormattingBtnCancel": return "Cancelar";
                case "ConditionalFormattingBtnApply": return "Aplicar";
                // Phrase-style keys continue here. Each key, including the punctuation and
                // brackets inside it, must equal the requested id exactly for its text to be used.
                case "Rule applies on:": return "La regla se aplica a";
                case "Condition": return "Condición";
                case "Expression": return "Expresión";
                case "[Choose one]": return "[Seleccione una]";
                // The bracketed [Value1] and [Value2] tokens appear verbatim in both key and
                // value. Translations keep the tokens in the same form as the keys.
                case "equals to [Value1]": return "Ifual a [Value1]";
                case "is not equal to [Value1]": return "no es igual a [Value1]";
                case "starts with [Value1]": return "comienza con [Value1]";
                case "ends with [Value1]": return "Finaliza con [Value1]";
                case "contains [Value1]": return "Contiene [Value1]";
                case "does not contain [Value1]": return "No contiene [Value1]";
                case "is greater than [Value1]": return "es mayor que [Value1]";
                case "is greater than or equal [Value1]": return "es mayor o igual [Value1]";
                case "is less than [Value1]": return "es menos que [Value1]";
                case "is less than or equal to [Value1]": return "es menos que o igual que [Value1]";
                case "is between [Value1] and [Value2]": return "está entre [Value1] y [Value2]";
                case "is not between [Value1] and [Value1]": return "no esta entre [Value1] y [Value1]";
                case "ConditionalFormattingLblFormat": return "Formato";
                case "ConditionalFormattingBtnExpression": return "Editor de expresiones";
                case "ConditionalFormattingTextBoxExpression": return "Expresión";
                // Property-grid captions are listed first, and their ...Description counterparts
                // follow as separate ids, so a caption and its description are maintained
                // independently.
                case "ConditionalFormattingPropertyGridCaseSensitive": return "Distingue mayúsculas y minúsculas";
                case "ConditionalFormattingPropertyGridCellBackColor": return "Color de fondo de celda";
                case "ConditionalFormattingPropertyGridCellForeColor": return "Color fuente de la celda";
                case "ConditionalFormattingPropertyGridEnabled": return "Activo";
                case "ConditionalFormattingPropertyGridRowBackColor": return "Color de fondo de fila";
                case "ConditionalFormattingPropertyGridRowForeColor": return "Color de la fuente de la fila";
                case "ConditionalFormattingPropertyGridRowTextAlignment": return "Alineación de texto de fila";
                case "ConditionalFormattingPropertyGridTextAlignment": return "Alineación del texto";
                case "ConditionalFormattingPropertyGridCellFont": return "Fuente de la celda";
                case "ConditionalFormattingPropertyGridCellFontDescription": return "Description de la letra";
                // Description values are full sentences. Their length is not limited here, since
                // the method returns any string unchanged.
                case "ConditionalFormattingPropertyGridCaseSensitiveDescription": return "Determina si se realizarán comparaciones que distingan entre mayúsculas y minúsculas al evaluar valores de cadena.";
                case "ConditionalFormattingPropertyGridCellBackColorDescription": return "Ingrese el color de fondo que se utilizará para la celda.";
                case "ConditionalFormattingPropertyGridCellForeColorDescription": return "Ingrese el color de primer plano que se utilizará para la celda.";
                case "ConditionalFormattingPropertyGridEnabledDescription": return "Determina si la condición está habilitada (se puede evaluar y aplicar).";
                case "ConditionalFormattingPropertyGridRowBackColorDescription": return "Ingrese el color de fondo que se utilizará para toda la fila.";
                case "ConditionalFormattingPropertyGridRowForeColorDescription": return "Introduzca el color de primer plano que se utilizará en toda la fila.";
                case "ConditionalFormattingPropertyGridRowTextAlignmentDescription": return "Ingrese la alineación que se utilizará para los valores de celda, cuando Aplicar a fila sea verdadero.";
                case "ConditionalFormattingPropertyGridTextAlignmentDescription": return "Ingrese la alineación que se utilizará para los valores de celda.";
                case "ColumnChooserFormCaption": return "Selector de columnas";
                // Two embedded "\n" characters split this message into three lines. Changing them
                // changes where the text wraps.
                case "ColumnChooserFormMessage": return "Arrastre un encabezado de columna desde\ngrid aquí para eliminarlo de\nla vista actual.";
                case "GroupingPanelDefaultMessage": return "Arrastre una columna aquí para agruparla por esta columna.";
                case "GroupingPanelHeader": return "Agrupar por:";
                // Only the fragments "Página" and "de" are returned. How they are combined with
                // page numbers is not decided in this method.
                case "PagingPanelPagesLabel": return "Página";
                case "PagingPanelOfPagesLabel": return "de";
                case "NoDataText": return "No hay información para mostrar";
                case "CompositeFilterFormErrorCaption": return "Error de filtro";
                case "CompositeFilterFormInvalidFilter": return "El descriptor del filtro compuesto no es válido.";
                case "ExpressionMenuItem": return "Expresión";
                // These cases cover the expression builder: its title, function category names,
                // and the operators, constants, fields, description and preview sections.
                case "ExpressionFormTitle": return "Generador de expresiones";
                case "ExpressionFormFunctions": return "Funciones";
                case "ExpressionFormFunctionsText": return "Texto";
                case "ExpressionFormFunctionsAggregate": return "Agregar";
                case "ExpressionFormFunctionsDateTime": return "Fecha-Hora";
                case "ExpressionFormFunctionsLogical": return "Lógico";
                case "ExpressionFormFunctionsMath": return "Matemáticas";
                case "ExpressionFormFunctionsOther": return "Otro";
                case "ExpressionFormOperators": return "Operador";
                case "ExpressionFormConstants": return "Constantes";
                case "ExpressionFormFields": return "Campos";
                case "ExpressionFormDescription": return "Descripción";
                case "ExpressionFormResultPreview": return "Vista previa del resultado";
                // Tooltips for the expression builder's operator buttons start here, one id per
                // operator.
                case "ExpressionFormTooltipPlus": return "Mas";
                case "ExpressionFormTooltipMinus": return "Menos";
                case "ExpressionFormTooltipMultiply": return "Multiplicar";
                case "ExpressionFormTooltipDivide": return "Dividir";
                case "ExpressionFormTooltipModulo": return "Módulo";
                case "ExpressionFormTooltipEqual": return "Igual";
                case "ExpressionFormTooltipNotEqual": return "No igual";
                case "ExpressionFormTooltipLess": return "Menor";
                case "ExpressionFormTooltipLessOrEqual": return "Menor o igual";
                case "ExpressionFormTooltipGreaterOrEqual": return "Mayor o igual";
                case "ExpressionFormTooltipGreater": return "Mayor que";
                // Escaped quotes put literal double quotes around Y, O and NO in the tooltip text.
                case "ExpressionFormTooltipAnd": return "Lógico \"Y\"";
                case "ExpressionFormTooltipOr": return "Lógico \"O\"";
                case "ExpressionFormTooltipNot": return "Lógico \"NO\"";
                // These three button ids map explicitly to string.Empty, the same result the
                // fall-through at the end gives, so their text is blank.
                case "ExpressionFormAndButton": return string.Empty;
                case "ExpressionFormOrButton": return string.Empty;
                case "ExpressionFormNotButton": return string.Empty;
                case "ExpressionFormOKButton": return "De acuerdo";
                case "ExpressionFormCancelButton": return "Cancelar";
                // These cases cover the search row: its menu items, options, the placeholder text
                // in the search box, and the results label.
                case "SearchRowMenuItemChildTemplates": return "Plantillas secundarias de elementos de menú de fila de búsqueda";
                case "SearchRowSearchFromCurrentPosition": return "Buscar a partir de la posicion actual";
                case "SearchRowMatchCase": return "Coincidir en mayúsculas";
                case "SearchRowMenuItemMasterTemplate": return "Buscar en las siguientes columnas";
                case "SearchRowMenuItemAllColumns": return "Todas";
                case "SearchRowChooseColumns": return "Buscar";
                case "SearchRowTextBoxNullText": return "Texto a buscar";
                case "SearchRowResultsOfLabel": return "Resultados";
            }
            // Reached for null and for every id without a case, so untranslated grid strings
            // appear blank rather than in the base provider's language.
            return string.Empty;
        }
    }
}
