/*
 * Stand-in for the native library TorriFen, the C runtime and the COM functions that the module's
 * DllImport'ed externs name (libTorriFen.so, built beside the assembly). It holds only the members
 * that the module, the example and the tests call, written from those callers: strings, string,
 * script-param and object arrays, the string map, smart-pointer slots, new/delete, the object base,
 * _encode_pointer/_decode_pointer, _cexit and CoInitialize/CoUninitialize.
 *
 * Slots are 4 bytes, as the offsets the module uses are those of the 32-bit build. A pointer kept in
 * a slot is stored as an index into this library's table: _encode_pointer gives the index of a
 * pointer, _decode_pointer the pointer of an index, and index 0 is null.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;
typedef uint32_t slot;

/* ---- the pointer table ---- */

static void **table;
static uint32_t table_used = 1, table_capacity;
static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;

void *_encode_pointer(void *pointer)
{
    uint32_t index, free_index = 0;
    if (pointer == NULL)
        return NULL;
    pthread_mutex_lock(&table_lock);
    for (index = 1; index < table_used; index++) {
        if (table[index] == pointer)
            break;
        if (table[index] == NULL && free_index == 0)
            free_index = index;
    }
    if (index == table_used) {
        if (free_index != 0) {
            index = free_index;
        } else {
            if (table_used >= table_capacity) {
                table_capacity = table_capacity ? table_capacity * 2 : 256;
                table = realloc(table, table_capacity * sizeof(void *));
            }
            table_used++;
        }
        table[index] = pointer;
    }
    pthread_mutex_unlock(&table_lock);
    return (void *)(uintptr_t)index;
}

void *_decode_pointer(void *encoded)
{
    uintptr_t index = (uintptr_t)encoded;
    void *pointer = NULL;
    pthread_mutex_lock(&table_lock);
    if (index != 0 && index < table_used)
        pointer = table[index];
    pthread_mutex_unlock(&table_lock);
    return pointer;
}

void *_encoded_null(void)
{
    return _encode_pointer(NULL);
}

static slot enc(void *pointer)
{
    return (slot)(uintptr_t)_encode_pointer(pointer);
}

static void *dec(slot index)
{
    return _decode_pointer((void *)(uintptr_t)index);
}

/* Gives an index back once the memory it names is freed. */
static void release(slot index)
{
    pthread_mutex_lock(&table_lock);
    if (index != 0 && index < table_used)
        table[index] = NULL;
    pthread_mutex_unlock(&table_lock);
}

/* ---- C runtime and COM ---- */

void *new(uint32_t size)
{
    return malloc(size ? size : 1);
}

void delete(void *pointer)
{
    free(pointer);
}

/* Flushes the C runtime's streams without ending the process. */
void _cexit(void)
{
    fflush(NULL);
}

static int com_initializations;

int CoInitialize(void *reserved)
{
    (void)reserved;
    return __atomic_fetch_add(&com_initializations, 1, __ATOMIC_SEQ_CST) == 0 ? 0 : 1;
}

void CoUninitialize(void)
{
    int count = __atomic_load_n(&com_initializations, __ATOMIC_SEQ_CST);
    while (count > 0 && !__atomic_compare_exchange_n(&com_initializations, &count, count - 1, 0,
                                                     __ATOMIC_SEQ_CST, __ATOMIC_SEQ_CST))
        ;
}

/* ---- the object base: registers the object under its own address ---- */

slot *ConstructObject(slot *self)
{
    *self = enc(self);
    return self;
}

void DestroyObject(slot *self)
{
    if (*self != 0 && dec(*self) == self)
        release(*self);
    *self = 0;
}

/* ---- strings: the slot holds a NUL-terminated UTF-16 buffer ---- */

static const wchar16 empty_text[1];

static size_t text_length(const wchar16 *text)
{
    size_t length = 0;
    while (text[length] != 0)
        length++;
    return length;
}

static slot new_text(const wchar16 *text)
{
    size_t length = text ? text_length(text) : 0;
    wchar16 *buffer = malloc((length + 1) * sizeof(wchar16));
    if (length)
        memcpy(buffer, text, length * sizeof(wchar16));
    buffer[length] = 0;
    return enc(buffer);
}

const wchar16 *GetStringPointer(const slot *self)
{
    const wchar16 *buffer = dec(*self);
    return buffer ? buffer : empty_text;
}

slot *ConstructStringFromText(slot *self, const wchar16 *text)
{
    *self = new_text(text);
    return self;
}

slot *ConstructStringCopy(slot *self, const slot *other)
{
    *self = new_text(GetStringPointer(other));
    return self;
}

void DestroyString(slot *self)
{
    void *buffer = dec(*self);
    release(*self);
    free(buffer);
    *self = 0;
}

slot *AssignString(slot *self, const slot *other)
{
    slot copy;
    if (self == other)
        return self;
    copy = new_text(GetStringPointer(other));
    DestroyString(self);
    *self = copy;
    return self;
}

/* ---- arrays: the first slot of an array holds its data holder ---- */

typedef struct {
    int32_t count;
    int32_t capacity;
    slot items;
} holder;

typedef void (*destroy_element)(uint8_t *element);

static void destroy_string_element(uint8_t *element) { DestroyString((slot *)element); }
static void destroy_pair_element(uint8_t *element)
{
    DestroyString((slot *)element);
    DestroyString((slot *)element + 1);
}
static void destroy_error_element(uint8_t *element) { DestroyString((slot *)(element + 8)); }
void DestroyStorageEntry(slot *self);
static void destroy_node_element(uint8_t *element) { DestroyStorageEntry((slot *)(element + 4)); }

static holder *holder_of(const slot *array) { return dec(*array); }

static uint8_t *element_at(holder *data, size_t size, int index)
{
    return (uint8_t *)dec(data->items) + (size_t)index * size;
}

static void clear_holder(holder *data, size_t size, destroy_element destroy)
{
    int index;
    for (index = 0; destroy != NULL && index < data->count; index++)
        destroy(element_at(data, size, index));
    data->count = 0;
}

/* The holder's destructor: its elements and their buffer; the holder's own memory stays. */
static void destroy_holder(holder *data, size_t size, destroy_element destroy)
{
    void *items;
    clear_holder(data, size, destroy);
    items = dec(data->items);
    release(data->items);
    free(items);
    data->items = 0;
    data->capacity = 0;
}

static uint8_t *append_element(const slot *array, size_t size)
{
    holder *data = holder_of(array);
    if (data->count == data->capacity) {
        void *items = dec(data->items);
        int capacity = data->capacity ? data->capacity * 2 : 8;
        release(data->items);
        items = realloc(items, (size_t)capacity * size);
        data->items = enc(items);
        data->capacity = capacity;
    }
    memset(element_at(data, size, data->count), 0, size);
    return element_at(data, size, data->count++);
}

static slot *construct_array(slot *self)
{
    *self = enc(calloc(1, sizeof(holder)));
    return self;
}

static void destroy_array(slot *self, size_t size, destroy_element destroy)
{
    holder *data = holder_of(self);
    destroy_holder(data, size, destroy);
    release(*self);
    free(data);
    *self = 0;
}

/* string array (aa) */

slot *ConstructStringArray(slot *self) { return construct_array(self); }
void DestroyStringArray(slot *self) { destroy_array(self, sizeof(slot), destroy_string_element); }
void DestroyStringArrayData(holder *self) { destroy_holder(self, sizeof(slot), destroy_string_element); }
int GetStringCount(const slot *self) { return holder_of(self)->count; }
slot *GetStringAt(const slot *self, int index) { return (slot *)element_at(holder_of(self), sizeof(slot), index); }
void ClearStringArray(slot *self) { clear_holder(holder_of(self), sizeof(slot), destroy_string_element); }

void AddString(slot *self, const slot *text)
{
    ConstructStringCopy((slot *)append_element(self, sizeof(slot)), text);
}

void CopyStringArray(slot *destination, const slot *source)
{
    int index, count = GetStringCount(source);
    if (destination == source)
        return;
    ClearStringArray(destination);
    for (index = 0; index < count; index++)
        AddString(destination, GetStringAt(source, index));
}

/* script param array (z): each element is a name and a value */

slot *ConstructScriptParamArray(slot *self) { return construct_array(self); }
void DestroyScriptParamArray(slot *self) { destroy_array(self, 2 * sizeof(slot), destroy_pair_element); }
void DestroyScriptParamArrayData(holder *self) { destroy_holder(self, 2 * sizeof(slot), destroy_pair_element); }
int GetScriptParamCount(const slot *self) { return holder_of(self)->count; }
slot *GetScriptParamAt(const slot *self, int index) { return (slot *)element_at(holder_of(self), 2 * sizeof(slot), index); }

void AddScriptParam(slot *self, const slot *param)
{
    slot *element = (slot *)append_element(self, 2 * sizeof(slot));
    ConstructStringCopy(element, param);
    ConstructStringCopy(element + 1, param + 1);
}

void CopyScriptParamArray(slot *destination, const slot *source)
{
    int index, count = GetScriptParamCount(source);
    if (destination == source)
        return;
    clear_holder(holder_of(destination), 2 * sizeof(slot), destroy_pair_element);
    for (index = 0; index < count; index++)
        AddScriptParam(destination, GetScriptParamAt(source, index));
}

/* string map (az): key and value pairs in insertion order; a position is an index, -1 ends */

slot *ConstructStringMap(slot *self) { return construct_array(self); }
void DestroyStringMap(slot *self) { destroy_array(self, 2 * sizeof(slot), destroy_pair_element); }
slot *GetStringMapKey(const slot *self, int position) { return GetScriptParamAt(self, position); }
int GetFirstStringMapPosition(const slot *self) { return holder_of(self)->count > 0 ? 0 : -1; }

int GetNextStringMapPosition(const slot *self, int position)
{
    return position + 1 < holder_of(self)->count ? position + 1 : -1;
}

void SetStringMapValue(slot *self, const slot *key, const slot *value)
{
    const wchar16 *name = GetStringPointer(key);
    int position;
    slot *element;
    for (position = GetFirstStringMapPosition(self); position != -1;
         position = GetNextStringMapPosition(self, position)) {
        element = GetStringMapKey(self, position);
        const wchar16 *existing = GetStringPointer(element);
        if (text_length(existing) == text_length(name) &&
            memcmp(existing, name, text_length(name) * sizeof(wchar16)) == 0) {
            AssignString(element + 1, value);
            return;
        }
    }
    element = (slot *)append_element(self, 2 * sizeof(slot));
    ConstructStringCopy(element, key);
    ConstructStringCopy(element + 1, value);
}

/* the data of the other arrays: compiler errors (message at 8), plain values, storage nodes */

void DestroyCompilerErrorArrayData(holder *self) { destroy_holder(self, 12, destroy_error_element); }
void DestroyArrayData(holder *self) { destroy_holder(self, sizeof(slot), NULL); }
void DestroyStorageMapData(holder *self) { destroy_holder(self, 8, destroy_node_element); }

/* storage entry (cc): refers to a storage handle it does not own */

slot *ConstructStorageEntry(slot *self, void *handle)
{
    *self = enc(handle);
    return self;
}

void DestroyStorageEntry(slot *self)
{
    *self = 0;
}

/* object array: the data slot, then the count; each element is a 32-bit IUnknown value */

int GetObjectArraySize(const slot *self) { return (int)self[1]; }
slot *GetObjectAt(const slot *self, int index) { return (slot *)dec(self[0]) + index; }

/* smart-pointer slots: x (CDomain*) and y (IAssemblyInfo*) */

slot *ConstructDomainPointer(slot *self, void *domain)
{
    *self = enc(domain);
    return self;
}

void *GetDomainPointer(const slot *self) { return dec(*self); }

slot *ConstructAssemblyInfoPointer(slot *self)
{
    *self = 0;
    return self;
}

slot *AssignAssemblyInfoPointer(slot *self, void *info)
{
    *self = enc(info);
    return self;
}

void *GetAssemblyInfoPointer(const slot *self) { return dec(*self); }
