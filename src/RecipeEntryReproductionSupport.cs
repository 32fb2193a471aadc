using System;
using System.Collections;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;


namespace Siemens.Welrator.Hmi.Utah.Recipe {

    /// <summary>
    /// Sorting support for recipe entries: decides whether a selection may move up or down, limits
    /// drops to the recipe's entry maximum and fills display names and tags across rows.
    /// </summary>
    public class RecipeEntryReproductionSupport : ChangeSortingSupport {

        #region Fields

        /// <summary>
        /// Referenz auf die Parentrecipe
        /// </summary>
        private IHmiRecipe parentRecipe;

        /// <summary>
        /// Wird auf true gesetzt, wenn das Einfügen aus der ToolBar kommt
        /// Darf nur in CanEditInsert bearbeitet werden.
        /// </summary>
        private bool toolBar;

        #endregion Fields

        #region c'tor
        /// <summary>
        /// The recipe given here is the target for drops and the source of the entry limit; without
        /// a recipe, dropInAnotherRecipe does nothing.
        /// </summary>
        public RecipeEntryReproductionSupport(string sortingColumn, IHmiRecipe recipe, CopyPasteDragDropSupport reproductionSupport) : base(sortingColumn, reproductionSupport, true) {
            // Da ich einen anderen Tag haben will als in ProcessData, 
            // setze ich das Plugin neu.
            parentRecipe = recipe;
            // The name column keeps the base fill behaviour, while display name and tag use the
            // methods of this class.
            if (manager != null && this.AutoFilloutColumnPlugins != null) {
                this.AutoFilloutColumnPlugins["RecipeEntry_Name"] = new AutoFilloutPlugin(base.DoAutoFilloutNameColumn);
                this.AutoFilloutColumnPlugins["RecipeEntry_DisplayName"] = new AutoFilloutPlugin(this.DoAutoFilloutDisplayNameColumn);
                this.AutoFilloutColumnPlugins["RecipeEntry_Tag"] = new AutoFilloutPlugin(this.DoAutoFilloutTagColumn);
            }
        } // RecipeEntryReproductionSupport

        #endregion c'tor

        #region Properties
        public bool ToolBar {
            get {
                return toolBar;
            }
            set {
                toolBar = value;
            }
        }

        /// <summary>
        /// Wird die Selection nach vorn verschoben 
        /// AlarmLoggingEntries haben ihre eigene Implementation und greifen nicht auf
        /// diese Methode zu.
        /// </summary>
        public bool CanMoveUp {
            get {
                // Die Bedingungen dafür, dass nach oben verschoben werden kann:
                // 1. es muss mehr als 1 Zeile in der Tabelle geben (mind. 2)
                // 2. die selektierten Zeilen müssen im Index aufeinanderfolgend sein
                // 3. die erste Zeile darf nicht selektiert sein.
                if (Body == null || Body.Selection == null || Body.Rows == null)
                    return false;
                Selection selection = Body.Selection;
                if (selection == null || 0 >= selection.Count)
                    return false;

                // Row identifiers from all selection areas are collected, so a multi-area
                // selection is checked as one block.
                ArrayList selectedObjects = new ArrayList();
                foreach (AreaDescription activeSelectionArea in Body.Selection) {
                    selectedObjects.AddRange(activeSelectionArea.RowIdentifiers);
                }

                int rowCount = Body.GridData.GetRowCount();
                // A selection covering every row, or more identifiers than rows, can never move.
                if ((0 >= selectedObjects.Count) || (selectedObjects.Count >= rowCount))
                    return false;

                // jetzt muß ich nur noch die erste Reihe von Bodydata überprüfen, ob sie dort nicht enthalten ist.
                object firstRow = Body.GridData.RowFromIndex(0);
                if (selectedObjects.Contains(firstRow))
                    return false;

                // The selection must form one gapless block of recipe indices in the order in
                // which it was collected.
                if (!checkSelectedObjectsOrder(selectedObjects))
                    return false;

                return true;
            }
        } // CanMoveUp

        /// <summary>
        /// Wird die Selection nach hinten verschoben 
        /// AlarmLoggingEntries haben ihre eigene Implementation und greifen nicht auf
        /// diese Methode zu.
        /// </summary>
        public bool CanMoveDown {
            get {
                // Die Bedingungen dafür, dass nach unten verschoben werden kann:
                // 1. es muss mehr als 1 Zeile in der Tabelle geben (mind. 2)
                // 2. die selektierten Zeilen müssen im Index aufeinanderfolgend sein
                // 3. die letzte Zeile darf nicht selektiert sein.
                if (Body == null || Body.Selection == null || Body.Rows == null)
                    return false;
                Selection selection = Body.Selection;
                if (selection == null || 0 >= selection.Count)
                    return false;

                ArrayList selectedObjects = new ArrayList();
                foreach (AreaDescription activeSelectionArea in Body.Selection) {
                    selectedObjects.AddRange(activeSelectionArea.RowIdentifiers);
                }

                int rowCount = Body.GridData.GetRowCount();
                if ((0 >= selectedObjects.Count) ||
                     (selectedObjects.Count >= rowCount))
                    return false;

                // jetzt muß ich nur noch die letzte Reihe von Bodydata überprüfen, 
                // ob sie dort nicht enthalten ist.
                object lastRow = Body.GridData.RowFromIndex(rowCount - 1);
                if (selectedObjects.Contains(lastRow))
                    return false;

                if (!checkSelectedObjectsOrder(selectedObjects))
                    return false;

                return true;
            }
        } // CanMoveDown

        #endregion Properties

        #region some new Methods

        /// <summary>
        /// teste, dass die selektierten Objekte einen Block von aufeinanderfolgenden Indizes bilden
        /// </summary>
        /// <param name="selection">die Selektion als ArrayList</param>
        /// <returns>true, wenn die Objekte gleichzeitig verschoben werden können, ansonsten false</returns>
        private bool checkSelectedObjectsOrder(ArrayList selection) {
            bool result = false;
            if (1 == selection.Count) // wenn nur ein Objekt vorhanden ist, muss es verschoben werden können.
            {
                result = true;
            } else {
                HmiRecipeEntry firstEntry = null;
                HmiRecipeEntry secondEntry = null;
                int nextIndex = -1;
                for (int i = 0; i < selection.Count - 1; i++) {
                    firstEntry = (HmiRecipeEntry)selection[i];
                    secondEntry = (HmiRecipeEntry)selection[i + 1];
                    if ((null != firstEntry) && (null != secondEntry)) {
                        int firstIndex = firstEntry.RecipeIndex;
                        nextIndex = secondEntry.RecipeIndex;
                        // For example indices 3,4,5 pass, while 3,5 or 5,4 fail, since each next
                        // index must be exactly one higher.
                        if ((firstIndex + 1) == nextIndex) // wenn der aktuelle Index + 1 den nächsten Index ergibt
                        {
                            result = true;
                        } else {
                            result = false;
                            break;
                        } // if
                    } // if
                } // for
            } // if

            return result;
        } // checkSelectedObjectsOrder


        protected override void TriggerUndoRedraw(IHmiObject triggerObject) {
            if (triggerObject.BaseHmiObject is IHmiRecipeEntry) {
                (triggerObject.BaseHmiObject as IHmiRecipeEntry).TriggerUndoRedraw = true;
            }
        } // TriggerUndoRedraw

        protected override void TriggerRedoRedraw(IHmiObject triggerObject) {
            if (triggerObject.BaseHmiObject is IHmiRecipeEntry) {
                (triggerObject.BaseHmiObject as IHmiRecipeEntry).TriggerRedoRedraw = true;
            }
        } // TriggerRedoRedraw

        /// <summary>
        /// Without the ToolBar flag the base check decides; a set flag allows the insert and is
        /// reset so it applies to one insert.
        /// </summary>
        protected override bool CanEditInsert(object sender, CommandArgs commandArgs) {
            bool result = true;

            // in dieser Methode darf toolBar nur das entsprechende Feld überprüfen
            // steht es auf true, dann müssen result überprüft und danach toolBar wieder auf false gesetzt werden.
            if (!ToolBar) {
                result = base.CanEditInsert(sender, commandArgs);
                return result;
            }

            ToolBar = false;

            return result;
        } // CanEditInsert

        protected override bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args) {
            // The grid column identifier is mapped to the entry property name before the base
            // check, so drops are checked against the real property.
            columnIdent = HmiRecipeEntry.GetOriginalPropertyName(columnIdent);
            return base.CanDropTextInBodyDefaultInputRowCell(grid, columnIdent, args);
        } // CanDropTextInBodyDefaultInputRowCell


        protected override bool CanPasteTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, CommandArgs args) {
            // Same mapping as for drops, so pasting is checked against the real property name.
            columnIdent = HmiRecipeEntry.GetOriginalPropertyName(columnIdent);
            return base.CanPasteTextInBodyDefaultInputRowCell(grid, columnIdent, args);
        } // CanPasteTextInBodyDefaultInputRowCell

        /// <summary>
        /// The undo text is "move" only when the dropped objects come from the same device as this
        /// recipe; otherwise the drop is labelled as a paste.
        /// </summary>
        protected override void DropUtahObjectsInRowHeader(IGrid grid, AreaDescription area, DragEventArgs args) {
            string message;
            if (CheckMoveToSameDevice(args)) {
                message = myResourceManager.GetString("MoveUndo");
            } else {
                message = myResourceManager.GetString("PasteUndo");
            }
            dropInAnotherRecipe(grid, area, args, message);
        } // DropUtahObjectsInRowHeader

        #endregion some new Methods

        #region copy paste support

        /// <summary>
        /// Einfügen des gemerkten Objekts in eine andere Rezeptur
        /// </summary>
        /// <param name="grid">Ziel-Grid</param>
        /// <param name="area">ausgewählter Bereich auf das gedroppt wurde</param>
        /// <param name="args">Drag and drop argumente</param>
        private void dropInAnotherRecipe(IGrid grid, AreaDescription area, DragEventArgs args, string transactionName) {
            if (parentRecipe != null) {
                // The returned index is not used here.
                FindLastPositionIndex();

                IProjectMerger merger = GetMerger(args.Data);
                if (merger != null && merger.HasHmiObjects) {
                    // check if there is an empty default row existing
                    // -> merger will take care that the moved/copied object will be copied into the default row

                    // check max number of recipe entries
                    int movedObjects = countMovedObjects(args);
                    // The drop is skipped without feedback when the added entries would exceed the
                    // recipe limit; for example 8 entries plus 3 dropped with a maximum of 10 is
                    // rejected, plus 2 is accepted.
                    if (parentRecipe.NumberOfEntries + movedObjects <= parentRecipe.MaxNumberOfEntries) {
                        // The drop runs inside one transaction named by the caller, so it is
                        // undone as one step.
                        using (new TransactionHelper(transactionName, transactionHost)) {
                            IProjectMergerDragDrop mergerDD = merger as IProjectMergerDragDrop;
                            // copy objects with the selected name into the given parent
                            mergerDD.DropObjects(parent, "", merger.GetRootObjectInfos(), args.Effect);
                        }
                    }
                }
            }
        } // dropInAnotherRecipe


        /// <summary>
        /// Anzahl der Objekte, die gerade verschoben/kopiert wurden.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private int countMovedObjects(DragEventArgs args) {
            int result = 0;
            if (args != null) {
                IProjectMerger merger = GetMerger(args.Data);
                if (merger != null) {
                    // The count uses only root objects of this grid's HMI type, which is what the
                    // entry limit is compared with.
                    IList rootObjects = merger.GetRootObjects(HmiType);
                    if (rootObjects != null) {
                        result = rootObjects.Count;
                    }
                }
            }
            return result;
        } // countMovedObjects

        /// <summary>
        /// Verschieben von Objekten in der gleichen Rezeptur
        /// </summary>
        /// <param name="args">Datenobjekt inkl. Utah Parametern</param>
        /// <returns>true, Verschieben ist möglich, false ansonsten</returns>
        private bool checkMoveToSameParent(DragEventArgs args) {
            bool result = false;

            if (args != null) {
                IProjectMerger merger = GetMerger(args.Data);
                if (merger != null) {
                    IList list = merger.GetRootObjects(HmiType);
                    if (list != null && 0 < list.Count) {
                        // Only the first root object is inspected; the others are assumed to come
                        // from the same parent.
                        IHmiObject hmiRecipeEntry = ((HmiObjectHandle)list[0]).GetHmiObject(context);
                        if (hmiRecipeEntry != null && parentRecipe != null && hmiRecipeEntry.Parent == parentRecipe.Handle) {
                            result = true;
                        }
                    }
                }
            }

            return result;

        } // checkMoveToSameParent

        /// <summary>
        /// Herausfinden des letzten Rezepturindexes in der aktuellen Tabelle.
        /// Es wird die Zeile in Body abgefragt, dort im Zweifel der DataGrid.
        /// </summary>
        /// <returns>es kann in diesem Fall auch -1 returend werden</returns>
        private int FindLastPositionIndex() {
            int result = -1;

            // momentan, will ich nur die GridData aus Body holen, dann mag es vorhanden sein.
            if (Body != null && Body.GridData != null) {
                int rowCount = Body.GridData.GetRowCount();
                // With an empty grid this asks for row index -1; a row that is not a recipe entry
                // gives 0, and without GridData the result stays -1.
                HmiRecipeEntry lastEntry = Body.GridData.RowFromIndex(rowCount - 1) as HmiRecipeEntry;
                if (lastEntry != null) {
                    result = lastEntry.RecipeIndex;
                }
                // wenn kein Last-Entry vorhanden ist, dann setze ich den Index auf irgendwas und bei einem Drop 
                // wird nach hinten geschoben.
                else {
                    result = 0;
                }
            }
            return result;
        } // FindLastPositionIndex

        /// <summary>
        /// Verschieben in der gleichen Rezeptur
        /// </summary>
        /// <param name="args">DragEventArgs</param>
        /// <returns>true, wenn Verschirben in der gleichen Rezeptur, ansonsten false</returns>
        private bool CheckMoveToSameDevice(DragEventArgs args) {
            bool result = false;

            if (args != null) {
                IProjectMerger merger = GetMerger(args.Data);
                if (merger != null) {
                    IList list = merger.GetRootObjects(HmiType);
                    if (list != null && 0 < list.Count) {
                        // As with the parent check, only the first dragged object decides whether
                        // the source device matches.
                        IHmiObject hmiRecipeEntry = ((HmiObjectHandle)list[0]).GetHmiObject(context);
                        if (hmiRecipeEntry != null && parentRecipe != null &&
                             hmiRecipeEntry.Device == parentRecipe.Device) {
                            result = true;
                        }
                    }
                }
            }

            return result;

        } // CheckMoveToSameDevice
        #endregion Copy paste Support

        #region Drag and drop Support

        /// <summary>
        /// Überprüfen der Abhängigkeiten
        /// </summary>
        /// <param name="grid">Grid, woraus kopiert wird</param>
        /// <param name="args">DragEventArgs, enthält Drag and Dropdaten</param>
        /// <returns>true, Move ist möglich, false ansonsten</returns>
        protected override bool ChangeSortingAllowed(IGrid grid, DragEventArgs args) {
            // Reordering by drag is allowed only when the base check passes, the dragged entry
            // already belongs to this recipe and exactly one root object is dragged.
            bool result = false;

            if (base.ChangeSortingAllowed(grid, args)) {
                // prüfen, ob der Parent der gleiche ist. 
                // nur innerhalb der gleichen Rezeptur darf verschoben werden.
                result = checkMoveToSameParent(args);
                if (result) {
                    result = CheckMovedObjectsOrder(args);
                }
            }

            return result;
        } // ChangeSortingAllowed

        /// <summary>
        /// Überprüfen, ob genau 1 Objekt verschoben wird. 
        /// (Ansonsten wird die Navigation zwischen RecipeEntries fehlerhaft.)
        /// </summary>
        /// <param name="args">Drag and Drop - Argumente</param>
        /// <returns>true, wenn nur ein Block verschoben wird, ansonsten false</returns>
        private bool CheckMovedObjectsOrder(DragEventArgs args) {
            bool result = false;
            if ((null != args) && (null != HmiType)) {
                IProjectMerger merger = GetMerger(args.Data);
                if (merger != null) {
                    IList list = merger.GetRootObjects(HmiType);
                    // More than one dragged root object is refused, as is a merger returning no
                    // list.
                    if (null != list && 1 == list.Count) {
                        result = true;
                    } else {
                        result = false;
                    }
                }
            }
            return result;
        } // CheckMovedObjectsOrder


        /// <summary>
        /// Am Ende der ChangeSorting-Methode.
        /// Es muß auch der DataManager aktualisiert werden.
        /// </summary>
        /// <param name="refObject">targetObject</param>
        /// <param name="movedObjects">Liste der Objekte, die verschoben wurden</param>
        /// <param name="rootObjects">Liste der ursprünglich draggten Objekte</param>
        /// <param name="direction">Richtung</param>
        protected override void ChangeSortingEnd(IHmiObject refObject, IList movedObjects, IList rootObjects, bool direction) {
            (this.Body.GridData as HmiObjectViewData).Collection.Adapter.Model.Refresh();
            parentRecipe.ResetEntryCache();
        } // ChangeSortingEnd

        #endregion Drag and drop Support

        #region AutofilloutPlugin

        /// <summary>
        /// Automatisches Neuvergeben der Namen für DisplayName
        /// </summary>
        /// <param name="grid">aufrufendes Grid</param>
        /// <param name="sourceArea">Quellenbereich</param>
        /// <param name="targetArea">Zielbereich</param>
        protected void DoAutoFilloutDisplayNameColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea) {
            if (sourceArea.ColumnIdentifiers != null && 1 == sourceArea.ColumnIdentifiers.Length &&
                 sourceArea.RowIdentifiers != null && 0 != sourceArea.RowIdentifiers.Length &&
                 targetArea.RowIdentifiers != null && 0 != targetArea.RowIdentifiers.Length) {
                {
                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    try {
                        // nur den value holen
                        AreaDescription inputArea = new AreaDescription(new String[] { sourceArea.ColumnIdentifiers[0] }, new object[] { sourceArea.RowIdentifiers[0] });
                        ArrayList numbers = new ArrayList();
                        foreach (object rowIdentifier in sourceArea.RowIdentifiers) {
                            IHmiRecipeEntry hmiRecipeEntry = HmiObjectViewData.ConvertToIHmiObject(rowIdentifier, context) as IHmiRecipeEntry;
                            if (hmiRecipeEntry != null) {
                                string value = hmiRecipeEntry.DisplayNameText;
                                if (!string.IsNullOrEmpty(value)) {
                                    numbers.Add(new NumberSequencer(value));
                                }
                            }
                        }

                        // The sequencers are prepared together before any value is drawn, so the
                        // step between source values is known when the target rows are filled.
                        base.CalculateSequence(numbers);
                        // All display name changes happen in one transaction, so a single undo
                        // restores every target row.
                        using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost)) {
                            int sequenceIndex = 0;
                            foreach (object targetRow in targetArea.RowIdentifiers) {
                                inputArea.RowIdentifiers = new object[] { targetRow };
                                object referringObject = base.GetReferringObject(grid, inputArea);
                                // Rows whose display name was empty add no sequencer, so if every
                                // source value was empty nothing is written and the target rows
                                // stay unchanged.
                                if (0 < numbers.Count && referringObject != null && referringObject is IHmiObject) {
                                    // The modulo cycles through the source sequencers, so with 2
                                    // source values and 5 target rows the sequencers are used in
                                    // order 0,1,0,1,0, each yielding its next value.
                                    string displayName = ((NumberSequencer)numbers[sequenceIndex++ % numbers.Count]).NextValue();
                                    IHmiObject baseObject = ((IHmiObject)referringObject).BaseHmiObject;
                                    if (baseObject != null) {
                                        ((IHmiRecipeEntry)baseObject).DisplayNameText = displayName;
                                    }
                                }
                            }
                        }
                    } finally {
                        Cursor.Current = oldCursor;
                    }
                }
            }
        } // DoAutoFilloutDisplayNameColumn



        /// <summary>
        /// Automatisches Neuvergeben von Tags
        /// </summary>
        /// <param name="grid">aufrufendes Grid</param>
        /// <param name="sourceArea">Quellenbereich</param>
        /// <param name="targetArea">Zielbereich</param>
        protected void DoAutoFilloutTagColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea) {
            if (sourceArea.ColumnIdentifiers != null && 1 == sourceArea.ColumnIdentifiers.Length &&
                 sourceArea.RowIdentifiers != null && 0 != sourceArea.RowIdentifiers.Length &&
                 targetArea.RowIdentifiers != null && 0 != targetArea.RowIdentifiers.Length) {
                {
                    object[] sourceRows = sourceArea.RowIdentifiers;
                    object[] targetRows = targetArea.RowIdentifiers;

                    Cursor oldCursor = Cursor.Current;
                    // The previous cursor is restored in the finally block even if a property
                    // setter throws.
                    Cursor.Current = Cursors.WaitCursor;

                    try {
                        // Clearing across all target rows is one transaction, so one undo restores
                        // every tag.
                        using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost)) {
                            // Letztes RowIdentifierObjekt nehmen
                            // sind wir in einem Defaultrow, schmeiß den Identifier raus!
                            IHmiObject tag = HmiObjectViewData.ConvertToIHmiObject(base.CheckForDefaultRowForPaste(sourceRows[sourceRows.Length - 1]), context);

                            // wenn tag vorhanden und als letzter Wert leer ist, 
                            // leere den Tag für alle ausgewählten Objekte
                            if (tag != null) {
                                // Tags are only ever cleared here, never copied: if the last
                                // source entry has a tag, the target rows are left as they are.
                                if (((IHmiRecipeEntry)tag.BaseHmiObject).Tag.IsEmpty) {
                                    foreach (object rowIdent in targetRows) {
                                        IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(base.CheckForDefaultRowForPaste(rowIdent), context);
                                        if (tag != null && hmiObject is IPropertyAccess && hmiObject.BaseHmiObject is IHmiRecipeEntry) {
                                            ((IHmiRecipeEntry)hmiObject.BaseHmiObject).Tag = HmiObjectHandle.Empty;
                                        }

                                        // tag keeps the last target row that converted, so a row
                                        // that does not convert stops no clearing after it.
                                        tag = hmiObject ?? tag;
                                    }
                                }
                            }
                        }
                    } finally {
                        Cursor.Current = oldCursor;
                    }
                }
            }
        } // DoAutoFilloutTagColumn


        #endregion AutofilloutPlugin
    } // class RecipeEntryReproductionSupport
} // namespace Siemens.Welrator.Hmi.Utah.Recipe
