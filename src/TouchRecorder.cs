/*
 * Stores live touch records by id in a list that must be assigned before use. Records are value
 * types, so UpdateTouchRecord copies one out, updates it and stores it back. Failed lookups return
 * a default record whose id is -1, and GetMovementTouchRecord also returns that record when no
 * list has been assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public struct TouchRecorder {
    public bool clampOrigin;
    public List<TouchRecord> records;
    
    public void AddTouchRecord(int id, Vector2 originPosition) {
        // A repeated id replaces the old record instead of adding a second one.
        DeleteTouchRecord(id);
        TouchRecord record = new TouchRecord();
        record.id = id;
        record.originPosition = originPosition;
        record.timeStart = Time.time;
        
        records.Add(record);
    }
    
    public void DeleteTouchRecord(int id) {
        int index = records.FindIndex(x => x.id == id);
        if(index == -1) { // not found
            return;
        }

        records.RemoveAt(index);
    }
    
    public void UpdateTouchRecord(int id, Vector2 newPosition) {
        int index = records.FindIndex(x => x.id == id);
        if(index == -1) { // not found
            return;
        }

        TouchRecord record = records[index];
        record.Update(newPosition);
        records[index] = record;
    }
    
    public bool HasTouchRecord(int id) {
        int index = records.FindIndex(x => x.id == id);
        if(index == -1) { // not found
            return false;
        }

        return true;
    }
    
    public TouchRecord GetTouchRecord(int id) {
        int index = records.FindIndex(x => x.id == id);
        if(index == -1) { // not found
            TouchRecord record = new TouchRecord();
            record.id = -1;
            return record;
        }

        return records[index];
    }
    
    public TouchRecord GetMovementTouchRecord() {
        if(records == null) {
            TouchRecord emptyRecord = new TouchRecord();
            emptyRecord.id = -1;
            return emptyRecord;
        }
        
        // Picks the first touch that has both moved past pressError and been held past
        // minChargeStart.
        int index = records.FindIndex(x => x.HasDragged && x.IsPress);
        if(index == -1) { // not found
            TouchRecord record = new TouchRecord();
            record.id = -1;
            return record;
        }

        return records[index];
    }
}
